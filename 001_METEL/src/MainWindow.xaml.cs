/*
 * Builds a purchase cart from a semicolon-separated price catalogue, keeps it as an Excel workbook
 * per customer and date, and turns it into an HTML offer sent through a desktop mail client. At
 * start the window loads the catalogue into listaCodici and the customer names from a text file,
 * then lists the saved carts of the first customer. Articles reach listaCodiciCarrello from the
 * catalogue search, from pasted code lines or from the row editor. Every change recomputes the
 * row's net prices from quantity, list price and percent discount. Saving and loading go through
 * the static Excel objects, and the path in m_FileOfferta links the saved workbook to the mail and
 * HTML steps.
 */
using System;
using System.Windows;
using System.IO;
using System.Collections.Generic;
using System.Windows.Controls;
using Excel = Microsoft.Office.Interop.Excel;
using System.Runtime.InteropServices;
using System.Windows.Input;

namespace METEL
{
    /// <summary>
    /// Logica di interazione per MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        public class Codici
        {
            public string ID { get; set; }
            public string Codice { get; set; }
            public string CodiceSostituito { get; set; }
            public string Opzioni { get; set; }
            public string Quantita { get; set; }
            public string Descrizione { get; set; }
            public string PrezzoListino { get; set; }
            public string FamigliaSconto { get; set; }
            public string Sconto1 { get; set; }
            public string Sconto2 { get; set; }
            public string ScontoTotale { get; set; }
            public string PrezzoNettoUnitario { get; set; }
            public string PrezzoNettoTotale { get; set; }
            public string Disponibilita { get; set; }
            public string Moltiplicatore { get; set; }
            public string GiorniLavorativi { get; set; }
            public string TempoMinimoDiFornitura { get; set; }
            public string Nota { get; set; }

            /// <summary>
            /// MemberwiseClone gives a shallow copy; because all members are strings, which cannot
            /// change, the copy shares nothing that an edit on either side could alter.
            /// </summary>
            public Codici Copia()
            {
                return (Codici)MemberwiseClone();
            }
        }

        /// <summary>
        /// Whole catalogue from metel.csv, in file order; searches and code lookups read it but
        /// never change its entries.
        /// </summary>
        List<Codici> listaCodici;
        /// <summary>
        /// Rows currently shown in lwListaCodici, in the same order, so a selected index in the
        /// view picks the same article here.
        /// </summary>
        List<Codici> listaCodiciFiltro;
        /// <summary>
        /// The cart; its order is the order shown and saved, and its IDs are renumbered 1, 2, 3...
        /// whenever it is displayed.
        /// </summary>
        List<Codici> listaCodiciCarrello;


        /// <summary>
        /// Project folder that holds FILES and CARRELLI, worked out in the constructor.
        /// </summary>
        private string m_dir;

        /// <summary>
        /// Date parts of cart file names, fixed once in Form_Load, so a session that runs past
        /// midnight still names new carts with the start date.
        /// </summary>
        public string Anno { get; set; }
        public string Mese { get; set; }
        public string Giorno { get; set; }

        public string m_FileModelloCarrello { get; set; }
        /// <summary>
        /// Workbook of the cart in use; set on archive or load, cleared on delete, and read by the
        /// row editor's save and by the mail step.
        /// </summary>
        public string m_FileOfferta { get; set; }
        public string m_FileHtml { get; set; }

        public string m_RagioneSociale { get; set; }
        public List<string> m_ListaRagioneSociale { get; set; }

        /// <summary>
        /// Path of the last archived cart; the mail step falls back to it when m_FileOfferta is
        /// empty.
        /// </summary>
        public string fileCarrello { get; set; }

        /// <summary>
        /// Grand total as text, written by GetTotaleInformativa and printed at the end of
        /// StampaHTML, so it must be computed before the page is written.
        /// </summary>
        public string totaleInformativa { get; set; }
        public DateTime dataInformativa { get; set; }

        Html html;

        public MainWindow()
        {
            InitializeComponent();
            Application.Current.MainWindow.WindowState = WindowState.Maximized;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            // The base directory is cut just after the backslash that opens its last "\bin": for
            // C:\app\bin\Debug\ the result is C:\app\, to which the FILES and CARRELLI subfolders
            // are appended.
            m_dir = baseDir.Substring(0, baseDir.LastIndexOf("\\bin") + 1);
            Form_Load();
        }

        public void Form_Load()
        {
            // D4 and D2 pad with zeros, e.g. month 3 becomes "03", matching the names
            // CaricaListaCarrelli looks for.
            Anno=DateTime.Now.Year.ToString("D4");
            Mese=DateTime.Now.Month.ToString("D2");
            Giorno=DateTime.Now.Day.ToString("D2");
            // listaCodici must exist before GetListaCodici runs, since that method clears and
            // refills this same list and returns it.
            listaCodici = new List<Codici>();
            listaCodiciFiltro = new List<Codici>();
            listaCodiciCarrello = new List<Codici>();
            listaCodici = GetListaCodici();
            html = new Html();

            m_ListaRagioneSociale=new List<string>();
            m_FileModelloCarrello = m_dir + @"FILES\Carrello.xls";

            // The file holds one customer name per line, the most recently archived first, as
            // btArchiviaCarrello rewrites it.
            string sFileRagioneSociale = m_dir + @"FILES\RagioneSociale.txt";
            cbRagioneSociale.Items.Clear();
            // A missing file, or an empty one where index 0 does not exist, ends in the empty
            // catch: the lists stay empty and the text box keeps its current text.
            try
            {
                int iR=0;
                StreamReader wf = new StreamReader(sFileRagioneSociale);
                while(wf.EndOfStream==false)
                {
                    m_ListaRagioneSociale.Add(wf.ReadLine());
                    // The combo box items follow m_ListaRagioneSociale index for index, which
                    // cbRagioneSociale_SelectionChanged relies on.
                    cbRagioneSociale.Items.Add(m_ListaRagioneSociale[iR]);
                    iR++;
                }
                wf.Close();

                tbRagioneSociale.Text=m_ListaRagioneSociale[0];
            }
            catch(Exception)
            {

            }
            // m_RagioneSociale must be set before CaricaListaCarrelli, because cart file names
            // begin with the customer name.
            m_RagioneSociale=tbRagioneSociale.Text;

            CaricaListaCarrelli();

        }
        /// <summary>
        /// Linear scan for an exact, case-sensitive code match; the first match wins and an unknown
        /// code gives an empty string.
        /// </summary>
        public string GetListino(string codice)
        {
            foreach (Codici s in listaCodici)
            {
                if (s.Codice.Equals(codice))
                {
                    return s.PrezzoListino;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Each catalogue line is split on ';' into code, description, list price, discount family
        /// and multiplier, in that column order; any further columns are ignored.
        /// </summary>
        public List<Codici> GetListaCodici()
        {
            // When the file is missing the message is shown and a new empty list is returned,
            // which Form_Load then stores as the catalogue.
            if (File.Exists(m_dir + "\\FILES\\metel.csv") == false)
            {
                MessageBox.Show("File Metel.csv mancante..", "Attenzione!!", MessageBoxButton.OK);
                return new List<Codici>();
            }

            listaCodici.Clear();

            StreamReader sr = new StreamReader(m_dir + "\\FILES\\metel.csv");

            string line = "";
            // IDs count only the accepted lines, so after a skipped short line the next article
            // still gets the next number.
            int ID = 1;

            while (line != null)
            {
                line = sr.ReadLine();
                if (line != null)
                {
                    string[] items = line.Split(';');
                    // A blank or short line has no article: it is skipped.
                    if (items.Length < 5) continue;

                    Codici codice = new Codici();

                    codice.ID = ID.ToString();
                    ID++;
                    codice.Codice = items[0];
                    // Descriptions are upper-cased here so the search, which upper-cases the
                    // query, matches regardless of case.
                    codice.Descrizione = items[1].ToUpper();
                    // Every catalogue article starts at quantity 1 with no discount, the values a
                    // selected article carries into the cart.
                    codice.Quantita = "1";
                    codice.PrezzoListino = items[2];
                    codice.FamigliaSconto = items[3];
                    codice.Moltiplicatore = items[4];
                    codice.ScontoTotale = string.Empty;


                    listaCodici.Add(codice);

                }
            }

            sr.Close();
            return listaCodici;
        }
        /// <summary>
        /// Shows the articles whose description contains every space-separated word of the query,
        /// in any order: "CAVO ROSSO" matches "ROSSO CAVO 3X1". Only one to three words are
        /// handled, so a query of four or more words lists nothing. An empty query splits into one
        /// empty word, which IndexOf finds at position 0 in any description, so the whole catalogue
        /// is listed; two spaces in a row likewise make an empty word that matches everything.
        /// </summary>
        private void VisualizzaListaCodici(string descrizione)
        {
            lwListaCodici.Items.Clear();
            // The filter list is cleared together with the view so the two stay index-aligned.
            listaCodiciFiltro.Clear();

            descrizione = descrizione.ToUpper();

            string[] arrWord = descrizione.Split(' ');

            foreach (Codici s in listaCodici)
            {
                if (arrWord.Length == 1)
                {
                    if (s.Descrizione.IndexOf(arrWord[0]) >= 0)
                    {
                        lwListaCodici.Items.Add(s);
                        listaCodiciFiltro.Add(s);
                    }
                }
                else if (arrWord.Length == 2)
                {
                    if (s.Descrizione.IndexOf(arrWord[0]) >= 0 && s.Descrizione.IndexOf(arrWord[1]) >= 0)
                    {
                        lwListaCodici.Items.Add(s);
                        listaCodiciFiltro.Add(s);
                    }
                }
                else if (arrWord.Length == 3)
                {
                    if (s.Descrizione.IndexOf(arrWord[0]) >= 0 && s.Descrizione.IndexOf(arrWord[1]) >= 0 && s.Descrizione.IndexOf(arrWord[2]) >= 0)
                    {
                        lwListaCodici.Items.Add(s);
                        listaCodiciFiltro.Add(s);
                    }
                }
            }
        }

        /// <summary>
        /// Same word filter as VisualizzaListaCodici, applied to the article code; the query is
        /// upper-cased, but codes are compared as they were read from the file.
        /// </summary>
        private void VisualizzaListaCodiciPerCodice(string codice)
        {
            lwListaCodici.Items.Clear();
            listaCodiciFiltro.Clear();

            codice = codice.ToUpper();

            string[] arrWord = codice.Split(' ');

            foreach (Codici s in listaCodici)
            {
                if (arrWord.Length == 1)
                {
                    if (s.Codice.IndexOf(arrWord[0]) >= 0)
                    {
                        lwListaCodici.Items.Add(s);
                        listaCodiciFiltro.Add(s);
                    }
                }
                else if (arrWord.Length == 2)
                {
                    if (s.Codice.IndexOf(arrWord[0]) >= 0 && s.Codice.IndexOf(arrWord[1]) >= 0)
                    {
                        lwListaCodici.Items.Add(s);
                        listaCodiciFiltro.Add(s);
                    }
                }
                else if (arrWord.Length == 3)
                {
                    if (s.Codice.IndexOf(arrWord[0]) >= 0 && s.Codice.IndexOf(arrWord[1]) >= 0 && s.Codice.IndexOf(arrWord[2]) >= 0)
                    {
                        lwListaCodici.Items.Add(s);
                        listaCodiciFiltro.Add(s);
                    }
                }
            }
        }

        /// <summary>
        /// Sums the cart's net totals; a row whose net total does not parse is skipped by the empty
        /// catch. The result has two decimals with any dot made a comma: a sum of 12.75 gives
        /// "12,75".
        /// </summary>
        string GetTotaleInformativa()
        {
            Double informativa = 0;
            foreach (Codici c in listaCodiciCarrello)
            {
                try
                {
                    informativa = informativa + Convert.ToDouble(c.PrezzoNettoTotale);
                }
                catch (Exception)
                {

                }
            }
            totaleInformativa = informativa.ToString("F2").Replace('.', ',');

            return totaleInformativa;
        }

        /// <summary>
        /// Rebuilds the cart view from listaCodiciCarrello and renumbers IDs from 1, so after a
        /// removal the numbers close up. The view index equals the list index, which the editor and
        /// the Delete key rely on.
        /// </summary>
        private void VisualizzaListaCodiciCarrello()
        {
            lwListaCodiciCarrello.Items.Clear();

            int ID = 0;
            foreach (Codici s in listaCodiciCarrello)
            {
                ID++;
                s.ID = ID.ToString();
                lwListaCodiciCarrello.Items.Add(s);
            }
        }

        private void tbRicercaCodici_TextChanged(object sender, TextChangedEventArgs e)
        {
            VisualizzaListaCodici(tbRicercaCodici.Text);
        }

        private void btEsci_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Mails the current offer: it picks the cart workbook, writes an HTML page beside it, then
        /// opens a compose window of the mail client with the workbook attached and the page as
        /// message body. Without any workbook path nothing happens.
        /// </summary>
        private void btThunderbird_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(m_FileOfferta))
            {
                if (string.IsNullOrEmpty(fileCarrello))
                {
                    return;
                }
                else
                {
                    m_FileOfferta = fileCarrello;
                }
            }

            // ".xls" is replaced wherever it occurs in the path: ...\Carrello_1.xls gives
            // ...\Carrello_1.html.
            m_FileHtml = m_FileOfferta.Replace(".xls", ".html");

            // The cart is reloaded from the workbook, so the page and the mail follow the saved
            // file, and the reloaded list replaces the cart in memory.
            listaCodiciCarrello=CaricaCarrello(m_FileOfferta);

            // The total must come before StampaHTML, which prints totaleInformativa as the last
            // row.
            totaleInformativa = GetTotaleInformativa();

            StampaHTML(listaCodiciCarrello, m_FileHtml, m_RagioneSociale, "", 1);


            // Candidate locations are tried in order: the client's folder at the root of drives C:
            // to L:, then the 32-bit and 64-bit program folders, each under both the English and
            // the Italian folder name.
            string homeDirThunderbird = @"C:\thunderbird\";
            bool IsThunderbirdPresent = true;

            //Ricerca il programma su diversi caratteri logici
            string[] sDrive = { "C:", "D:", "E:", "F:", "G:", "H:", "I:", "J:", "K:", "L:" };
            string PathThunderbird = sDrive[0] + @"\thunderbird\thunderbird.exe";
            int iK = 0;
            while (File.Exists(PathThunderbird) == false && iK < sDrive.Length)
            {
                PathThunderbird = sDrive[iK] + @"\thunderbird\thunderbird.exe";
                iK++;
            }

            // The flag follows whether the last path tested exists, on any of the ten drives.
            if (File.Exists(PathThunderbird) == false)
            {
                IsThunderbirdPresent = false;
                homeDirThunderbird = null;
            }

            //Ricerca il programma una directory di sistema
            if (IsThunderbirdPresent == false)
            {
                PathThunderbird = @"C:\Program Files (x86)\Mozilla Thunderbird\thunderbird.exe";
                if (File.Exists(PathThunderbird))
                {
                    IsThunderbirdPresent = true;
                    homeDirThunderbird = @"C:\Program Files (x86)\Mozilla Thunderbird\";
                }
                else
                {
                    PathThunderbird = @"C:\Programmi (x86)\Mozilla Thunderbird\thunderbird.exe";
                    if (File.Exists(PathThunderbird))
                    {
                        IsThunderbirdPresent = true;
                        homeDirThunderbird = @"C:\Programmi (x86)\Mozilla Thunderbird\";
                    }
                }
            }

            //Ricerca il programma una directory di sistema
            if (IsThunderbirdPresent == false)
            {
                PathThunderbird = @"C:\Program Files\Mozilla Thunderbird\thunderbird.exe";
                if (File.Exists(PathThunderbird))
                {
                    IsThunderbirdPresent = true;
                    homeDirThunderbird = @"C:\Program Files\Mozilla Thunderbird\";
                }
                else
                {
                    PathThunderbird = @"C:\Programmi\Mozilla Thunderbird\thunderbird.exe";
                    if (File.Exists(PathThunderbird))
                    {
                        IsThunderbirdPresent = true;
                        homeDirThunderbird = @"C:\Programmi\Mozilla Thunderbird\";
                    }
                }
            }
            // Double quotes in the customer name would end the quoted subject argument early, so
            // they become single quotes.
            string Subject = string.Format(@"{0} - Richiesta di Offerta del {1}", m_RagioneSociale, System.DateTime.Now.ToShortDateString()).Replace("\"", "'");
            string mailTo = "ordini@fornitore.example";

            // homeDirThunderbird stays null when no install is found: then the message below is
            // shown and nothing is started.
            if (homeDirThunderbird != null)
            {
                System.Diagnostics.Process processMail = new System.Diagnostics.Process();

                processMail.EnableRaisingEvents = false;
                processMail.StartInfo.FileName = PathThunderbird;
                // IsThunderbirdPresent is true whenever homeDirThunderbird is set, so the compose
                // arguments are always passed here.
                if (IsThunderbirdPresent == true)
                {
                    // The to, attachment, message and subject values go to the client's -compose
                    // option; the message points at the HTML file just written and the attachment
                    // at the workbook.
                    processMail.StartInfo.Arguments = string.Format("-compose to=\"{0}\",attachment=\"{1}\",message=\"{2}\",subject=\"{3}\"", mailTo, m_FileOfferta, m_FileHtml, Subject);
                }
                processMail.Start();
                // WaitForExit blocks this click handler, so the window does not respond until the
                // mail client process ends.
                processMail.WaitForExit();
            }
            else
            {
                MessageBox.Show("There is no Thunderbird in this computer!", "SystemError");
            }
        }

        private void btCancellaCodici_Click(object sender, RoutedEventArgs e)
        {
        }

        private void lwListaCodici_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        private void tbRicercaCodiciPerCodice_TextChanged(object sender, TextChangedEventArgs e)
        {
            VisualizzaListaCodiciPerCodice(tbRicercaCodiciPerCodice.Text);
        }

        /// <summary>
        /// Delete removes the selected row; the view index equals the list index because
        /// VisualizzaListaCodiciCarrello adds rows in list order. The change is not written to the
        /// workbook here.
        /// </summary>
        private void lwListaCodiciCarrello_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                int index = lwListaCodiciCarrello.SelectedIndex;
                if (index >= 0 && index < lwListaCodiciCarrello.Items.Count)
                {
                    listaCodiciCarrello.RemoveAt(index);
                }
                VisualizzaListaCodiciCarrello();
            }
        }

        /// <summary>
        /// Parses the text pasted in tbCodici into code and quantity pairs, one per line or per
        /// ';'-separated entry. Only Codice and Quantita are set, plus a placeholder list price;
        /// GetCodice later looks up the real data. It returns a new list, not the cart field of the
        /// same name.
        /// </summary>
        public List<Codici> CaricaCodici()
        {
            List<Codici> listaCodiciCarrello = new List<Codici>();

            string testo = tbCodici.Text;
            if (string.IsNullOrEmpty(testo))
            {
                return listaCodiciCarrello;
            }

            // Both newline characters become ';', so a \r\n line end gives ";;", which the next
            // Replace collapses to one ';'. Three separators in a row still leave an empty entry.
            testo = testo.Replace('\n', ';');
            testo = testo.Replace('\r', ';');
            testo = testo.Replace(";;", ";");
            string[] arrRow = testo.Split(';');
            int quantita = -1;

            for (int i = 0; i < arrRow.Length; i++)
            {
                Codici codicePezzo = new Codici();
                // Reset for every entry so a code found in one line does not carry over to the
                // next.
                quantita = -1;

                // Double spaces are halved once, so "A  5" becomes "A 5"; longer runs of spaces
                // still leave empty words.
                arrRow[i] = arrRow[i].Replace("  ", " ");
                string[] arrWord = arrRow[i].Split(' ');

                // Every word is checked. The last word found in the catalogue wins as the code,
                // and the word after it is the quantity, or 1 when it is the last word; the words
                // that are not in the catalogue leave it. When no word is in the catalogue, the
                // first two words are used as code and quantity.
                for (int j=0; j< arrWord.Length; j++)
                {
                    // Example, with ABC1 in the catalogue: "cavo ABC1" first takes code "cavo" and
                    // quantity "ABC1" from the fallback, then at j=1 finds ABC1 as the last word
                    // and ends with code ABC1, quantity 1; "ABC1 5" gives code ABC1, quantity 5.
                    if (IsInLista(listaCodici,arrWord[j])==true)
                    {
                        quantita = j;
                        if (quantita < (arrWord.Length - 1))
                        {
                            codicePezzo.Codice = arrWord[quantita];
                            codicePezzo.Quantita = arrWord[quantita + 1];
                        }
                        else
                        {
                            codicePezzo.Codice = arrWord[quantita];
                            codicePezzo.Quantita = "1";
                        }
                    }
                    else if (quantita < 0 && arrWord.Length > 1)
                    {
                        codicePezzo.Codice = arrWord[0];
                        codicePezzo.Quantita = arrWord[1];
                    }
                    else if (quantita < 0)
                    {
                        codicePezzo.Codice = arrWord[0];
                        codicePezzo.Quantita = "1";
                    }
                }

                codicePezzo.PrezzoListino = "0.00";

                // Empty entries are added too, with an empty code; when no catalogue code is
                // empty, GetCodice returns an empty code for them and btAggiungiCarrello drops
                // them.
                listaCodiciCarrello.Add(codicePezzo);
            }

            return listaCodiciCarrello;
        }

        /// <summary>
        /// Builds a new cart row for a code and a quantity. A catalogue match copies code,
        /// description and list price and computes the net prices. Without a match the row carries
        /// only the code and quantity, with no price or description. With an empty catalogue the
        /// loop never runs and the code stays null, which the caller treats as no article.
        /// </summary>
        public Codici GetCodice(string codice, string qta)
        {
            Codici c = new Codici();

            foreach (Codici s in listaCodici)
            {
                if (s.Codice.Equals(codice))
                {
                    c.Codice = s.Codice;
                    c.Descrizione = s.Descrizione;
                    c.PrezzoListino = s.PrezzoListino;
                    c.Quantita = qta;

                    try
                    {
                        Double qt = Convert.ToDouble(c.Quantita);
                        Double sc;
                        // ScontoTotale of this new row is never set, so sc is 0 and the net total
                        // is quantity times list price: 3 × 10.00 gives 30.00.
                        if (!string.IsNullOrEmpty(c.ScontoTotale))
                            sc = Convert.ToDouble(c.ScontoTotale);
                        else
                            sc = 0;
                        Double prezzo = Convert.ToDouble(c.PrezzoListino);
                        // Net total = quantity × price × (1 − discount/100): 2 × 50 with a 20 %
                        // discount gives 80.00 and a unit net of 40.00, both with two decimals in
                        // the current culture. The other cart methods use the same formula.
                        c.PrezzoNettoTotale = (qt * prezzo * (1 - (sc / 100))).ToString("F2");
                        c.PrezzoNettoUnitario = (prezzo * (1 - (sc / 100))).ToString("F2");
                    }
                    catch (Exception)
                    {

                    }

                    // Returns on the first match, so later duplicates of the same code in the
                    // catalogue are never reached.
                    return c;
                }
                else if (string.IsNullOrEmpty(c.Codice))
                {
                    c.Codice = codice;
                    c.Quantita = qta;
                }
            }
            return c;
        }

        /// <summary>
        /// Adds one unit to every cart row with this code and recomputes its net prices with the
        /// row's own discount. A row whose quantity is empty or null is not incremented.
        /// </summary>
        public void AddQtaCodice(string codice)
        {
            foreach (Codici s in listaCodiciCarrello)
            {
                if (s.Codice.Equals(codice))
                {
                    try
                    {
                        if (string.IsNullOrEmpty(s.Quantita) == false)
                            s.Quantita = (Convert.ToDouble(s.Quantita) + 1).ToString();
                        Double qt = Convert.ToDouble(s.Quantita);
                        Double sc;
                        if(!string.IsNullOrEmpty(s.ScontoTotale))
                           sc = Convert.ToDouble(s.ScontoTotale);
                        else
                            sc = 0;
                        Double prezzo = Convert.ToDouble(s.PrezzoListino);
                        s.PrezzoNettoTotale = (qt * prezzo * (1 - (sc / 100))).ToString("F2");
                        s.PrezzoNettoUnitario = (prezzo * (1 - (sc / 100))).ToString("F2");
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparison; used against the catalogue when parsing pasted text
        /// and against the cart to merge repeated codes.
        /// </summary>
        public bool IsInLista(List<Codici> lista, string codice)
        {
            if (lista.Count == 0)
                return false;

            foreach (Codici s in lista)
            {
                if (s.Codice.Equals(codice))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Adds to the cart either everything typed in tbCodici or, when that box is empty, the
        /// article selected in the search list. The text path returns early, so a selected article
        /// is ignored while tbCodici holds text, and the box is not cleared afterwards.
        /// </summary>
        private void btAggiungiCarrello_Click(object sender, RoutedEventArgs e)
        {
            List<Codici> listaCodiciConQta=new List<Codici>();
            int iNcodici=0;
            int i=0;

            bool IsAggiunto = false;

            string codice, qta;
            Codici c;

            if (!string.IsNullOrEmpty(tbCodici.Text))
            {
                listaCodiciConQta = CaricaCodici();

                iNcodici = listaCodiciConQta.Count;
                for (i = 0; i < iNcodici; i++)
                {
                    codice = listaCodiciConQta[i].Codice;
                    qta = listaCodiciConQta[i].Quantita;
                    c = GetCodice(codice, qta);

                    // A code already in the cart gains one unit through AddQtaCodice, whatever
                    // quantity was typed; otherwise the row from GetCodice is appended with the
                    // typed quantity. The same new code on two pasted lines is added by the first
                    // line and gets one more unit from the second.
                    if (string.IsNullOrEmpty(c.Codice) == false && IsInLista(listaCodiciCarrello, c.Codice) == true)
                    {
                        AddQtaCodice(c.Codice);
                    }
                    else if (string.IsNullOrEmpty(c.Codice) == false)
                    {
                        listaCodiciCarrello.Add(c);
                    }
                }
                VisualizzaListaCodiciCarrello();

                return;
            }

            // The view index is valid for listaCodiciFiltro because the search methods fill both
            // together.
            int index = lwListaCodici.SelectedIndex;

            IsAggiunto = false;

            if (index >= 0 && index < lwListaCodici.Items.Count)
            {
                Codici codiceSelezionato = listaCodiciFiltro[index].Copia();

                int ID = 0;

                // The loop renumbers IDs as it goes, so ID ends equal to the cart size and the new
                // row gets the next number.
                foreach (Codici s in listaCodiciCarrello)
                {
                    ID++;
                    s.ID=ID.ToString();
                    if (s.Codice.Equals(codiceSelezionato.Codice))
                    {
                        try
                        {
                            // Selecting an article already in the cart adds one unit to the
                            // existing row rather than adding a second row.
                            s.Quantita = (Convert.ToDouble(s.Quantita) + 1).ToString();
                            Double qt = Convert.ToDouble(s.Quantita);
                            Double sc;
                            if (!string.IsNullOrEmpty(s.ScontoTotale))
                                sc = Convert.ToDouble(s.ScontoTotale);
                            else
                                sc = 0;
                            Double prezzo = Convert.ToDouble(s.PrezzoListino);
                            s.PrezzoNettoTotale = (qt * prezzo * (1 - (sc / 100))).ToString("F2");
                            s.PrezzoNettoUnitario = (prezzo * (1 - (sc / 100))).ToString("F2");
                        }
                        catch (Exception)
                        {

                        }
                        IsAggiunto = true;
                    }
                }
                if (IsAggiunto == false)
                {
                    codiceSelezionato.ID = (ID + 1).ToString();

                    try
                    {
                        // A fresh catalogue copy has quantity "1" and no discount, so its net
                        // total equals its list price.
                        Double qt = Convert.ToDouble(codiceSelezionato.Quantita);
                        Double sc;
                        if (!string.IsNullOrEmpty(codiceSelezionato.ScontoTotale))
                            sc = Convert.ToDouble(codiceSelezionato.ScontoTotale);
                        else
                            sc = 0;
                        Double prezzo = Convert.ToDouble(codiceSelezionato.PrezzoListino);
                        codiceSelezionato.PrezzoNettoTotale = (qt * prezzo * (1 - (sc / 100))).ToString("F2");
                        codiceSelezionato.PrezzoNettoUnitario = (prezzo * (1 - (sc / 100))).ToString("F2");
                    }
                    catch (Exception)
                    {

                    }

                    // A copy of the catalogue entry is added, so edits in the cart leave the
                    // catalogue as it is.
                    listaCodiciCarrello.Add(codiceSelezionato);
                }
            }
            VisualizzaListaCodiciCarrello();
        }

        /// <summary>
        /// Writes the row editor back into the cart. With a row selected it overwrites that row's
        /// code, quantity and discount and recomputes its net prices, and an empty quantity removes
        /// the row. Afterwards the editor is hidden and the cart is saved to m_FileOfferta, which
        /// does nothing while no workbook is set.
        /// </summary>
        private void btAggiornaCarrello_Click(object sender, RoutedEventArgs e)
        {
            int index = lwListaCodiciCarrello.SelectedIndex;

            bool IsAggiornato = false;

            int ID = 0;

            if (index >= 0 && index < lwListaCodiciCarrello.Items.Count)
            {
                foreach (Codici s in listaCodiciCarrello)
                {
                    ID++;
                    s.ID = ID.ToString();
                    // The selected row is updated, its code included.
                    if (ID - 1 == index)
                    {
                        s.Codice = tbCodiceCarrello.Text;
                        s.Quantita = tbQuantitaCarrello.Text;
                        s.ScontoTotale = tbScontoCarrello.Text;
                        try
                        {
                            Double qt = Convert.ToDouble(s.Quantita);
                            Double sc;
                            if (!string.IsNullOrEmpty(s.ScontoTotale))
                                sc = Convert.ToDouble(s.ScontoTotale);
                            else
                                sc = 0;
                            Double prezzo = Convert.ToDouble(s.PrezzoListino);
                            s.PrezzoNettoTotale = (qt * prezzo * (1 - (sc / 100))).ToString("F2");
                            s.PrezzoNettoUnitario = (prezzo * (1 - (sc / 100))).ToString("F2");
                        }
                        catch (Exception)
                        {

                        }
                        IsAggiornato = true;
                    }
                }
                // The index still names the selected row, since the loop above only edits rows and
                // removes none.
                if (string.IsNullOrEmpty(tbQuantitaCarrello.Text))
                {
                    listaCodiciCarrello.RemoveAt(index);
                }
            }
            // With no row selected, a new row is added without a catalogue price, so its net
            // values stay empty.
            if (IsAggiornato == false)
            {
                Codici c = new Codici();

                c.Codice = tbCodiceCarrello.Text;
                c.Quantita = tbQuantitaCarrello.Text;
                c.ScontoTotale = tbScontoCarrello.Text;
                try
                {
                    Double qt = Convert.ToDouble(c.Quantita);
                    Double sc;
                    if (!string.IsNullOrEmpty(c.ScontoTotale))
                        sc = Convert.ToDouble(c.ScontoTotale);
                    else
                        sc = 0;
                    Double prezzo = Convert.ToDouble(c.PrezzoListino);
                    c.PrezzoNettoTotale = (qt * prezzo * (1 - (sc / 100))).ToString("F2");
                    c.PrezzoNettoUnitario = (prezzo * (1 - (sc / 100))).ToString("F2");
                }
                catch (Exception)
                {

                }
                
                // A new row is kept only when a quantity was typed, just as a selected row is
                // removed when its quantity is cleared.
                if (!string.IsNullOrEmpty(c.Quantita))
                    listaCodiciCarrello.Add(c);
            }

            
            VisualizzaListaCodiciCarrello();
            tbCodiceCarrello.Visibility = Visibility.Hidden;
            tbQuantitaCarrello.Visibility = Visibility.Hidden;
            btAggiornaCarrello.Visibility = Visibility.Hidden;
            lbCodice.Visibility = Visibility.Hidden;
            lbQuantita.Visibility = Visibility.Hidden;
            lbSconto.Visibility = Visibility.Hidden;
            tbScontoCarrello.Visibility = Visibility.Hidden;

            // SalvaCarrello writes the whole list, so edits and removals, including those from the
            // Delete key, reach the workbook at this point.
            SalvaCarrello(m_FileOfferta);
        }

        /// <summary>
        /// Opens the row editor filled from the double-clicked row. With no row selected the editor
        /// still appears with whatever text it held, and saving it then appends a new row.
        /// </summary>
        private void lwListaCodiciCarrello_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            int index = lwListaCodiciCarrello.SelectedIndex;

            if (index >= 0 && index < lwListaCodiciCarrello.Items.Count)
            {
                Codici c= listaCodiciCarrello[index];
                
                tbCodiceCarrello.Text = c.Codice;
                tbQuantitaCarrello.Text = c.Quantita;
                tbScontoCarrello.Text = c.ScontoTotale;
            }

            tbCodiceCarrello.Visibility = Visibility.Visible;
            tbQuantitaCarrello.Visibility = Visibility.Visible;
            btAggiornaCarrello.Visibility = Visibility.Visible;
            lbCodice.Visibility = Visibility.Visible;
            lbQuantita.Visibility = Visibility.Visible;
            lbSconto.Visibility = Visibility.Visible;
            tbScontoCarrello.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Shared by SalvaCarrello and CaricaCarrello: each call starts its own hidden Excel
        /// instance, overwrites these fields, and closes and releases the workbook and the
        /// application at its end, so the two must not run at the same time.
        /// </summary>
        static Excel.Workbook MyBook = null;
        static Excel.Application MyApp = null;
        static Excel.Worksheet MySheet = null;

        /// <summary>
        /// Writes the cart into an existing workbook, one article per row from row 2, leaving row 1
        /// to the template's header. Nothing is written for an empty path or an empty cart.
        /// Columns: 1 running number, 2 code, 3 options, 6 quantity, 7 description, 8 list price, 9
        /// multiplier, 10 discount family, 11 discount, 12 net total, 13 availability, 14 and 15
        /// the partial discounts; CaricaCarrello reads the same positions back, except 14 and 15.
        /// </summary>
        public void SalvaCarrello(string fileCarrello)
        {
            if (string.IsNullOrEmpty(fileCarrello))
            {
                return;
            }
            if (listaCodiciCarrello.Count == 0)
            {
                return;
            }

            // Start Excel and get Application object.
            MyApp = new Excel.Application();
            MyApp.Visible = false;

            // Open the workbook.
            MyBook = MyApp.Workbooks.Open(fileCarrello);
            // Workbooks.Open needs the file to exist; for a new cart btArchiviaCarrello copies the
            // template first.
            MySheet = (Excel.Worksheet)MyBook.Sheets[1];

            int RIGA = 1;
            int i = 0;
            foreach (Codici c in listaCodiciCarrello)
            {
                RIGA++;
                i++;
                // Column 1 gets a fresh running number, not the row's ID.
                MySheet.Cells[RIGA, 1].Value = i.ToString();
                // CaricaCarrello joins the options to the code; column 2 keeps the code alone.
                string codice = c.Codice;
                if (!string.IsNullOrEmpty(c.Opzioni) && codice.EndsWith(" " + c.Opzioni))
                    codice = codice.Substring(0, codice.Length - c.Opzioni.Length - 1);
                MySheet.Cells[RIGA, 2].Value = codice;
                MySheet.Cells[RIGA, 3].Value = c.Opzioni;
                MySheet.Cells[RIGA, 6].Value = c.Quantita;
                MySheet.Cells[RIGA, 7].Value = c.Descrizione;
                MySheet.Cells[RIGA, 8].Value = c.PrezzoListino;
                MySheet.Cells[RIGA, 9].Value = c.Moltiplicatore;
                MySheet.Cells[RIGA, 10].Value = c.FamigliaSconto;
                MySheet.Cells[RIGA, 11].Value = c.ScontoTotale;
                MySheet.Cells[RIGA, 12].Value = c.PrezzoNettoTotale;
                MySheet.Cells[RIGA, 13].Value = c.Disponibilita;
                MySheet.Cells[RIGA, 14].Value = c.Sconto1;
                MySheet.Cells[RIGA, 15].Value = c.Sconto2;
            }

            // The rows after the last item are emptied up to row 250, the last that CaricaCarrello
            // reads, so no row of an earlier, longer save is loaded again.
            while (RIGA < 250)
            {
                RIGA++;
                MySheet.Cells[RIGA, 1].Value = string.Empty;
                MySheet.Cells[RIGA, 2].Value = string.Empty;
                MySheet.Cells[RIGA, 3].Value = string.Empty;
                MySheet.Cells[RIGA, 4].Value = string.Empty;
                MySheet.Cells[RIGA, 5].Value = string.Empty;
                MySheet.Cells[RIGA, 6].Value = string.Empty;
                MySheet.Cells[RIGA, 7].Value = string.Empty;
                MySheet.Cells[RIGA, 8].Value = string.Empty;
                MySheet.Cells[RIGA, 9].Value = string.Empty;
                MySheet.Cells[RIGA, 10].Value = string.Empty;
                MySheet.Cells[RIGA, 11].Value = string.Empty;
                MySheet.Cells[RIGA, 12].Value = string.Empty;
                MySheet.Cells[RIGA, 13].Value = string.Empty;
                MySheet.Cells[RIGA, 14].Value = string.Empty;
                MySheet.Cells[RIGA, 15].Value = string.Empty;
            }

            // RefreshAll runs before Save, so any refreshed data connections and pivot tables are
            // saved together with the new rows.
            MyBook.RefreshAll();

            MyBook.Save();

            MyBook.Close();
            Marshal.ReleaseComObject(MyBook);

            MyApp.Quit();
            Marshal.ReleaseComObject(MyApp);
        }

        /// <summary>
        /// Saves the cart as a workbook: to the file chosen in cbCarrelli or, when that is blank,
        /// to a new copy of the template named after customer, date and the first free counter,
        /// e.g. "&lt;name&gt; - Carrello_&lt;year&gt;_&lt;month&gt;_&lt;day&gt;_2.xls" when counter
        /// 1 exists. It then opens the file, refreshes the cart list and rewrites the customer
        /// file.
        /// </summary>
        private void btArchiviaCarrello_Click(object sender, RoutedEventArgs e)
        {

            m_RagioneSociale=tbRagioneSociale.Text;

            if(!string.IsNullOrEmpty(cbCarrelli.Text))
            {
                fileCarrello=cbCarrelli.Text;
            }
            else
            {
                int iNumero = 1;
                fileCarrello = m_dir + @"CARRELLI\" + m_RagioneSociale + " - Carrello_" + Anno + "_" + Mese + "_" + Giorno + "_" + iNumero.ToString() + ".xls";
                while (File.Exists(fileCarrello))
                {
                    iNumero++;
                    fileCarrello = m_dir + @"CARRELLI\" + m_RagioneSociale + " - Carrello_" + Anno + "_" + Mese + "_" + Giorno + "_" + iNumero.ToString() + ".xls";
                }
                // The template copy must exist before SalvaCarrello, which opens the file rather
                // than creating it.
                File.Copy(m_FileModelloCarrello, fileCarrello, true);
            }

            SalvaCarrello(fileCarrello);
            m_FileOfferta = fileCarrello;
            System.Diagnostics.Process.Start(fileCarrello);
            CaricaListaCarrelli();

            // The customer file is rewritten with the current name first and every other stored
            // name after it, skipping entries equal to it, so the last archived customer becomes
            // the default at the next start. The in-memory list and the combo box are not updated
            // here.
            StreamWriter wf=new StreamWriter(m_dir + @"FILES\RagioneSociale.txt");
            wf.WriteLine(tbRagioneSociale.Text);
            foreach (string sR in m_ListaRagioneSociale)
            {
                if(!sR.Equals(tbRagioneSociale.Text))
                    wf.WriteLine(sR);
            }
            wf.Close();
        }

        /// <summary>
        /// Reads a cart workbook back into a new list, scanning rows 2 to 250 and skipping rows
        /// whose first two cells are both empty; a missing or empty path gives an empty list
        /// without starting Excel. Options in column 3 are appended to the code with a space: code
        /// AB12 and option X give "AB12 X", which SalvaCarrello splits again.
        /// </summary>
        public List<Codici> CaricaCarrello(string fileCarrello)
        {
            List<Codici> listaCodiciCarrello = new List<Codici>();

            if (string.IsNullOrEmpty(fileCarrello))
            {
                return listaCodiciCarrello;
            }
            if (File.Exists(fileCarrello) == false)
            {
                return listaCodiciCarrello;
            }

            // Start Excel and get Application object.
            MyApp = new Excel.Application();
            MyApp.Visible = false;

            // Open the workbook.
            MyBook = MyApp.Workbooks.Open(fileCarrello);
            MySheet = (Excel.Worksheet)MyBook.Sheets[1];

            int RIGA = 1;
            // IDs continue from the size of the cart field, not of the list being built; the
            // display renumbers them anyway.
            int ID = this.listaCodiciCarrello.Count;
            bool INTESTAZIONE = true;
            string desc = string.Empty; 

            while (RIGA < 250)
            {
                // The first pass only clears the flag without moving RIGA, so the first row read
                // is 2 and the header row 1 is skipped.
                if (INTESTAZIONE == true)
                {
                    INTESTAZIONE = false;
                    continue;
                }
                RIGA++;
                // ID grows even for the empty rows skipped below, so numbers can have gaps until
                // the cart is displayed.
                ID++;
                Codici c = new Codici();

                if ((MySheet.Cells[RIGA, 1].Text == string.Empty) &&
                    (MySheet.Cells[RIGA, 2].Text == string.Empty))
                {
                    continue;
                }

                c.ID = ID.ToString();

                c.Codice = MySheet.Cells[RIGA, 2].Text;
                c.Opzioni = MySheet.Cells[RIGA, 3].Text;
                if (!string.IsNullOrEmpty(c.Opzioni))
                {
                    c.Codice = c.Codice + " " + c.Opzioni;
                }
                c.Quantita = MySheet.Cells[RIGA, 6].Text;
                double listino = 0.00;
                try
                {
                    listino = Convert.ToDouble(MySheet.Cells[RIGA, 8].Text);
                }
                catch (Exception)
                {

                }
                c.PrezzoListino = ToDoubleString(listino);
                c.FamigliaSconto = MySheet.Cells[RIGA, 10].Text;
                c.ScontoTotale = MySheet.Cells[RIGA, 11].Text;
                c.PrezzoNettoTotale = MySheet.Cells[RIGA, 12].Text;
                double scontoTotale = 0;
                try
                {
                    scontoTotale = Convert.ToDouble(c.ScontoTotale);
                }
                catch (Exception)
                {

                }
                // Unit net = list price less the discount percent: 80 with 25 gives 60.00, and a
                // zero result becomes empty.
                c.PrezzoNettoUnitario = ToDoubleString(listino - ((listino * scontoTotale) / 100));
                desc = MySheet.Cells[RIGA, 7].Text;

                // With these replacements the description carries no '<', '>' or ';' into the HTML
                // page or anywhere else it is shown.
                desc = desc.Replace('>', '-');
                desc = desc.Replace('<', '-');
                desc = desc.Replace(';', '-');
                c.Descrizione = desc;
                c.Disponibilita = MySheet.Cells[RIGA, 13].Text;
                c.Moltiplicatore = MySheet.Cells[RIGA, 9].Text;
               
                listaCodiciCarrello.Add(c);
            }

            MyBook.Close();
            Marshal.ReleaseComObject(MyBook);

            MyApp.Quit();
            Marshal.ReleaseComObject(MyApp);

            return listaCodiciCarrello;
        }

        private void cbCarrelli_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Replaces the cart with the chosen workbook and makes it the current offer; when the file
        /// does not exist the cart stays as it was and is only redrawn.
        /// </summary>
        private void btCaricaCarrello_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(cbCarrelli.Text))
            {
                if (File.Exists(cbCarrelli.Text))
                {
                    listaCodiciCarrello=CaricaCarrello(cbCarrelli.Text);
                    m_FileOfferta=cbCarrelli.Text;
                }
                VisualizzaListaCodiciCarrello();
            }
        }

        /// <summary>
        /// Deletes the chosen workbook from disk, rebuilds the cart list, and empties the cart in
        /// memory and on screen.
        /// </summary>
        private void btEliminaCarrello_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(cbCarrelli.Text))
            {
                if (File.Exists(cbCarrelli.Text))
                {
                    File.Delete(cbCarrelli.Text);
                }
                VisualizzaListaCodiciCarrello();

                CaricaListaCarrelli();

                lwListaCodiciCarrello.Items.Clear();
                listaCodiciCarrello.Clear();
                // The emptied cart belongs to no file until it is archived again.
                m_FileOfferta = string.Empty;
                fileCarrello = string.Empty;
            }
        }

        

        /// <summary>
        /// Fills cbCarrelli with the current customer's cart files by testing every name
        /// btArchiviaCarrello could build: years from 2020 to the current one, every month, days 1
        /// to 31 whatever the month, and counters 1 to 9, which is 3,348 File.Exists checks per
        /// year. Files are listed in date order, then counter order.
        /// </summary>
        private void CaricaListaCarrelli()
        {
            cbCarrelli.Items.Clear();
            for (int i = 2020; i <= System.DateTime.Now.Year; i++)
            {
                for (int j = 1; j <= 12; j++)
                {
                    for (int k = 1; k <= 31; k++)
                    {
                        string anno = i.ToString();
                        string mese = j.ToString();
                        if (j < 10)
                            mese = "0" + mese;
                        string giorno = k.ToString();
                        if (k < 10)
                            giorno = "0" + giorno;
                        for (int l = 1; l <= 9; l++)
                        {
                            string nomeFileCarrello = m_dir + @"CARRELLI\" + m_RagioneSociale + " - Carrello_" + anno + "_" + mese + "_" + giorno + "_" + l.ToString() + ".xls";
                            if (File.Exists(nomeFileCarrello))
                            {
                                cbCarrelli.Items.Add(nomeFileCarrello);
                            }
                        }
                    }
                }
            }
            // The trailing blank entry lets the user choose no file, which makes
            // btArchiviaCarrello create a new one.
            cbCarrelli.Items.Add("");
        }

        private void cbRagioneSociale_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex indexes m_ListaRagioneSociale because Form_Load filled both in the
            // same order; the cart list is then rebuilt for the new customer.
            int index = cbRagioneSociale.SelectedIndex;

            if (index >= 0 && index < cbRagioneSociale.Items.Count)
            {
                tbRagioneSociale.Text = m_ListaRagioneSociale[index];
                m_RagioneSociale = tbRagioneSociale.Text;
            }
            CaricaListaCarrelli();
        }

        /// <summary>
        /// Writes the cart as an HTML table in sections. A row with an empty code is a heading: it
        /// closes the section before it, printed with its rows and a subtotal, and starts a new
        /// title from its description. Coded rows are numbered across all sections, and the list
        /// passed in is changed. Example: heading A, x, y, heading B, z gives section A with x=1
        /// and y=2 plus subtotal, then section B with z=3 plus subtotal, then the INFORMATIVA
        /// total.
        /// </summary>
        public void StampaHTML(List<Codici> listaCodiciCarrello, string m_FileInformativaHtml, string RagioneSociale, string Codice, int iTipoOfferta)
        {
            if (string.IsNullOrEmpty(m_FileInformativaHtml))
            {
                return;
            }
            // Both checks return before any delete, so a page from an earlier run stays in place
            // when the cart is empty.
            if (listaCodiciCarrello.Count == 0)
            {
                return;
            }

            if (File.Exists(m_FileInformativaHtml))
            {
                File.Delete(m_FileInformativaHtml);
            }

            StreamWriter fw = new StreamWriter(m_FileInformativaHtml);

            //Stampo intestazione file HTML
            html.StampaIntestazioneFileHTML(fw, RagioneSociale, "Arial");

            //InizioBodyHTML
            fw.WriteLine("<BODY>");
            fw.WriteLine("<br/><br/>");
            fw.WriteLine("<table class=\"ShdFotoMenu\" width=\"100%\" align=\"center\" valign=\"center\" border=\"1\">");

            //Stampo riga di intestazione
            html.StampaIntestazioneRagioneSociale(fw, RagioneSociale, Codice, iTipoOfferta);

            html.StampaSeparatoreHTML(fw, iTipoOfferta);

            string titolo = string.Empty;
            bool firstRow = true;

            List<Codici> listaCodiciParziale = new List<Codici>();
            int ID = 0;
            bool bIsFine= false;
            foreach (Codici c in listaCodiciCarrello)
            {
                if (firstRow == true)
                {
                    firstRow = false;
                    listaCodiciParziale.Clear();
                    if (string.IsNullOrEmpty(c.Codice))
                    {
                        titolo = html.GetTitoloParziale(c.Descrizione, true);
                        bIsFine = true;
                        // Heading rows lose their ID, availability and working days, so the page
                        // shows only their title text.
                        c.ID = string.Empty;
                        c.Disponibilita = string.Empty;
                        c.GiorniLavorativi = string.Empty;
                    }
                    else
                    {
                        // When the cart starts with an article, the rows before the first heading
                        // share a single-space title.
                        titolo = " ";
                    }
                }
                else if (string.IsNullOrEmpty(c.Codice))
                {
                    html.StampaSeparatoreHTML(fw, iTipoOfferta);
                    if (html.IsTitoloParziale(titolo, true) == true)
                    {
                        html.StampaIntestazioneParziale(fw, titolo, iTipoOfferta);
                    }
                    double totaleParziale = html.StampaHTMLParziale(fw, listaCodiciParziale, iTipoOfferta, titolo);
                    html.StampaTotale(fw, titolo, totaleParziale.ToString("F2"), iTipoOfferta);
                    bIsFine = true;

                    listaCodiciParziale.Clear();
                    titolo = html.GetTitoloParziale(c.Descrizione, true);
                    c.ID = string.Empty;
                    c.Disponibilita = string.Empty;
                    c.GiorniLavorativi = string.Empty;
                }
                if (string.IsNullOrEmpty(c.Codice) == false)
                {
                    ID++;
                    c.ID = ID.ToString();
                    listaCodiciParziale.Add(c);
                }
            }
            // bIsFine is set once any heading has been seen; without headings the rows are printed
            // in one block with no subtotal, followed only by the final total.
            if (bIsFine == true)
            {
                html.StampaSeparatoreHTML(fw, iTipoOfferta);
                if (html.IsTitoloParziale(titolo, true) == true)
                {
                    html.StampaIntestazioneParziale(fw, titolo, iTipoOfferta);
                }
                double totaleParziale = html.StampaHTMLParziale(fw, listaCodiciParziale, iTipoOfferta, titolo);
                html.StampaTotale(fw, titolo, totaleParziale.ToString("F2"), iTipoOfferta);
            }
            else
            {
                html.StampaHTMLParziale(fw, listaCodiciParziale, iTipoOfferta, titolo);
            }

            html.StampaSeparatoreHTML(fw, iTipoOfferta);

            // totaleInformativa holds whatever GetTotaleInformativa last computed; the mail
            // handler runs it just before this method.
            html.StampaTotale(fw, "INFORMATIVA", totaleInformativa, iTipoOfferta);
           
            fw.WriteLine("</table>");
            fw.WriteLine("</BODY>");
            fw.WriteLine("</HTML>");
            fw.Close();
        }

        /// <summary>
        /// Treats empty, zero in either decimal notation, "*" and "NaN" as no value and returns an
        /// empty string; anything else is returned unchanged.
        /// </summary>
        public String ToStringOrNull(string s)
        {
            if (string.IsNullOrEmpty(s))
                return string.Empty;
            else if (s.Equals("0,00"))
                return string.Empty;
            else if (s.Equals("0.00"))
                return string.Empty;
            else if (s.Equals("*"))
                return string.Empty;
            else if (s.Equals("NaN"))
                return string.Empty;
            else
                return s;
        }

        /// <summary>
        /// Returns the number with two decimals, or an empty string for zero or text that does not
        /// convert: "3" gives "3.00" or "3,00" depending on the culture, while "0" and "abc" give
        /// "".
        /// </summary>
        public string ToStringDoubleString(string valore)
        {
            try
            {
                Double valueDouble = Convert.ToDouble(valore);
                if (valueDouble != 0)
                    return valueDouble.ToString("F2");
            }
            catch (Exception)
            {
                return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// F2 rounds to two decimals first, so 0.004 becomes 0.00 and comes back empty.
        /// </summary>
        public string ToDoubleString(Double d)
        {
            string ss = d.ToString("F2");
            return ToStringDoubleString(ss);
        }

        /// <summary>
        /// Turns every dot into a comma, then blanks the no-value forms: "0.00" becomes "0,00" and
        /// then "".
        /// </summary>
        public string ToDoubleString(string s)
        {
            if (string.IsNullOrEmpty(s))
                return string.Empty;

            string ss = s.Replace(".", ",");

            return ToStringOrNull(ss);
        }

        /// <summary>
        /// Normalises the typed discount when the box loses focus: dots become commas and the
        /// number is rewritten with two decimals, so with a comma culture "12.5" becomes "12,50". A
        /// zero discount returns early and keeps the typed text; text that does not convert keeps
        /// the dot replacement through the empty catch.
        /// </summary>
        private void tbScontoCarrello_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                string str = tbScontoCarrello.Text;
                if (str.IndexOf('.') >= 0)
                {
                    tbScontoCarrello.Text=str.Replace('.', ',');
                }
                Double Sconto = Convert.ToDouble(tbScontoCarrello.Text);
                string scontoFormattato = ToDoubleString(Sconto);
                if (string.IsNullOrEmpty(scontoFormattato))
                {
                    return;
                }
                tbScontoCarrello.Text = scontoFormattato;
            }
            catch (Exception)
            {

            }
        }

        private void tbQuantitaCarrello_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
