/*
 * Loads a year's invoice workbook and treatment workbook from the FILES folder through Excel
 * automation, shows their rows in two list views and two selection boxes, works out the remaining
 * stock per SKU and writes the treatment register as an HTML page. The constructor finds the base
 * folder, Form_Load builds the year-stamped paths, and btCarrello_Click runs GetExcelData and then
 * GetExcelData1. Each loader finds its columns from the header names in row 3. It keeps the raw
 * rows in data or data1, with the header row at index 0, and fills listaFatture or
 * listaTrattamenti from fixed column positions. Stock, units, the selection handlers and the
 * register all read the raw rows through the header offsets, so they depend on a load having run
 * first.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using TextBox = System.Windows.Controls.TextBox;
using QUOTE2021;

namespace PFS2021
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Year as text, set by Form_Load to the current year; it goes into every file name, the
        /// window title and the register heading.
        /// </summary>
        public string Anno { get; set; }
        public int Mese { get; set; }
        public int Giorno { get; set; }

        /// <summary>
        /// Holds one worksheet row as cell texts in vet, left to right from column B; the same type
        /// carries the header names (campi, campi1) and every row in data and data1.
        /// </summary>
        public class DataBase
        {
            public List<string> vet;

            public DataBase()
            {

            }
        }

        /// <summary>
        /// One invoice row as display strings, filled from fixed columns B to N by the second pass
        /// of GetExcelData; Magazzino is not set there and is filled later by btCarrello_Click from
        /// the stock calculation.
        /// </summary>
        public class Fatture
        {
            public string ID { get; set; }
            public string Numero { get; set; }
            public string Data { get; set; }
            public string Fornitore { get; set; }
            public string Sku { get; set; }
            public string Descrizione { get; set; }
            public string UM { get; set; }
            public string Quantita { get; set; }
            public string QuantitaPerEttolitro { get; set; }
            public string Imponibile { get; set; }
            public string IvaPerCento { get; set; }
            public string Iva { get; set; }
            public string Importo { get; set; }
            public string CostoUnitario { get; set; }
            public string Magazzino { get; set; }
            public Fatture()
            {

            }
        }

        /// <summary>
        /// One treatment row as display strings, filled from fixed columns B to K by the second
        /// pass of GetExcelData1; btCarrello_Click may later overwrite Note when no invoice has the
        /// same SKU.
        /// </summary>
        public class Trattamenti
        {
            public string ID { get; set; }
            public string Numero { get; set; }
            public string Data { get; set; }
            public string Sku { get; set; }
            public string AcquaInEttolitri { get; set; }
            public string QuantitaPfsPerEttolitro { get; set; }
            public string QuantitaPfs { get; set; }
            public string Superficie { get; set; }
            public string Avversita { get; set; }
            public string Firma { get; set; }
            public string Note { get; set; }
            public Trattamenti()
            {

            }
        }

        /// <summary>
        /// Base folder: the executable path up to and including the backslash before "\bin". It is
        /// the root of the FILES and TEMP folders.
        /// </summary>
        private string m_dir;
        public string fileListaValoriXAML;
        /// <summary>
        /// Header names of the invoice sheet as read from row 3; their count fixes how many cells
        /// each row in data gets.
        /// </summary>
        public DataBase campi;
        /// <summary>
        /// Invoice rows from row 3 downward as raw cell text. Index 0 is the header row itself, so
        /// the first invoice is data[1] and combo entry k maps to data[k + 1].
        /// </summary>
        public List<DataBase> data;
        /// <summary>
        /// Number of header cells read before the first empty one, or 500 when none of the first
        /// 500 was empty.
        /// </summary>
        public int numeroCampi;
        public int numeroRighe;
        public string m_Email;
        public string m_FileFatturaPdf;
        public string m_RagioneSocialeFornitore;

        public string m_FileHtml;
        public DataBase campi1;
        public List<DataBase> data1;
        public int numeroCampi1;
        public int numeroRighe1;
        public string m_Email1;
        public string m_FileFatturaPdf1;
        public string m_RagioneSocialeFornitore1;

        /// <summary>
        /// Column offsets found in the header row, counted from column B as 0, so a header in
        /// column D gives 2; -1 means the header was not found. They index DataBase.vet, not
        /// worksheet columns, and a repeated header keeps the rightmost position.
        /// </summary>
        public int iData = -1;
        public int iNumeroFattura = -1;
        public int iFornitore = -1;
        public int iEmail = -1;
        public int iSKU = -1;
        public int iDescrizione = -1;
        public int iQta = -1;
        /// <summary>
        /// Index into data of the row picked in cbFattura: the combo index plus one, which skips
        /// the header row.
        /// </summary>
        public int indiceNumeroFattura;

        public int iUM = -1;
        public int iQTaHl = -1;
        public int iImponibile = -1;
        public int iIvaPerCento = -1;
        public int iIva = -1;
        public int iImporto = -1;
        public int iCostoUnitario = -1;
        /// <summary>
        /// The same kind of offsets for the treatment sheet. The unit has no offset here; units
        /// come from the invoice rows through GetUM.
        /// </summary>
        public int iData1 = -1;
        public int iNumeroFattura1 = -1;
        public int iRagioneSocialeFornitore1 = -1;
        public int iEmail1 = -1;
        public int iSKU1 = -1;
        public int iQtaPfs1 = -1;
        public int iDescrizione1 = -1;
        public int indiceNumeroFattura1;

        public int iNR = -1;
        public int iH2OHL = -1;
        public int iQTAPFSHL = -1;
        public int iSUPERFICIE = -1;
        public int iAVVERSITA = -1;
        public int iFirma = -1;
        public int iNOTE = -1;
        public string m_BodyEmail;
        public string m_BodyEmailTemp;
        public string m_FileFattureDatabase;
        public string m_FileTrattamenti;
        public string m_SoggettoEmail;
        /// <summary>
        /// Parsed rows rebuilt on each load; the selection handlers filter them into the list
        /// views.
        /// </summary>
        public List<Fatture> listaFatture;
        public List<Trattamenti> listaTrattamenti;

        /// <summary>
        /// Static Excel objects shared by both loaders. Each load starts its own Excel instance,
        /// reassigns these fields, and closes, quits and releases it on every return after opening,
        /// so the loads must run one after the other, as btCarrello_Click does.
        /// </summary>
        private static Microsoft.Office.Interop.Excel.Workbook MyBook;
        private static Microsoft.Office.Interop.Excel.Application MyApp;
        private static Microsoft.Office.Interop.Excel.Worksheet MySheet;

        public int SelectedIndex { get; set; }
        public int ultimo { get; set; }
        public double totaleFatture { get; set; }
        public int idDaEliminare { get; set; }
        public List<string> tipoList { get; set; }
        public List<string> faseList { get; set; }
        public List<string> nomiList { get; set; }

        public MainWindow()
        {
            InitializeComponent();
            Application.Current.MainWindow.WindowState = WindowState.Maximized;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // GetFullPath resolves the name against the current working directory, so m_dir
            // follows where the process was started. A path ending in \work\bin\Debug\ plus the
            // exe name gives a base ending in \work\.
            string exe = System.IO.Path.GetFullPath("PFS2023.exe");
            // If "\bin" does not occur, LastIndexOf gives -1, the substring is empty, and every
            // derived path becomes relative to the current directory.
            m_dir = exe.Substring(0, exe.LastIndexOf(@"\bin") + 1);
            // Form_Load comes after InitializeComponent because it sizes named controls created
            // from the markup.
            Form_Load();
        }

        /// <summary>
        /// Builds the year-stamped file paths, resets all header offsets to -1 and sizes the
        /// controls to the screen work area; no workbook is read here.
        /// </summary>
        public void Form_Load()
        {
            Anno = System.DateTime.Now.Year.ToString();

            if (!File.Exists(m_dir + @"FILES\"))
            {
                Directory.CreateDirectory(m_dir + @"FILES\");
            }
            // Because the year is part of each name, a new year points the program at new files,
            // for example FATTURE_DI_ACQUISTO_ followed by the year and .xlsx.
            m_FileFattureDatabase =  m_dir + @"FILES\FATTURE_DI_ACQUISTO_" + Anno + ".xlsx";
            m_FileTrattamenti = m_dir + @"FILES\TRATTAMENTI_" + Anno + ".xlsx";
            m_FileHtml = m_dir + @"FILES\REGISTRO_DEI_TRATTAMENTI_" + Anno + ".html";

            campi = new DataBase();
            data = new List<DataBase>();
            campi1 = new DataBase();
            data1 = new List<DataBase>();

            Title = "PFS2023 1.0 - TRATTAMENTI CON PRODOTTI FITOSANITARI ANNO: " + Anno;

            // campi fatture

            iData = -1;
            iNumeroFattura = -1;
            iFornitore = -1;
            iEmail = -1;
            iDescrizione = -1;
            iQta = -1;
            iSKU = -1;

            iUM = -1;
            iQTaHl = -1;
            iImponibile = -1;
            iIvaPerCento = -1;
            iIva = -1;
            iImporto = -1;
            iCostoUnitario = -1;

            // campi trattamenti

            iData1 = -1;
            iNumeroFattura1 = -1;
            iRagioneSocialeFornitore1 = -1;
            iEmail1 = -1;
            iQtaPfs1 = -1;
            iSKU1 = -1;

            iNR = -1;

            iH2OHL = -1;
            iQTAPFSHL = -1;
            iSUPERFICIE = -1;
            iAVVERSITA = -1;
            iNOTE = -1;
            iFirma = -1;

            listaFatture = new List<Fatture>();
            listaTrattamenti = new List<Trattamenti>();

            // aggiustiamo la larghezza delle colonne

            double larghezza = (SystemParameters.WorkArea.Width - 100) / 15;
            // The work area width less 100 pixels is split evenly. A 1600-pixel area gives 100 for
            // each of the 15 columns here and about 136.4 for each of the 11 below; 15 and 11
            // equal the property counts of Fatture and Trattamenti.
            for (int i = 0; i < 15; i++)
            {
                gc.Columns[i].Width = larghezza;
            }
            double larghezza1 = (SystemParameters.WorkArea.Width - 100) / 11;
            for (int i = 0; i < 11; i++)
            {
                gc1.Columns[i].Width = larghezza1;
            }

            render.Height = SystemParameters.WorkArea.Height - 40;
            grid.Height = SystemParameters.WorkArea.Height - 40;
            
            // Each list gets half of the work area height less 200. With a height of 1000 both
            // lists are 400 tall: the invoice list spans 170 to 570 and the treatment list starts
            // at 180 + 400 = 580, leaving a 10-pixel gap.
            lwListaFatture.Height = (SystemParameters.WorkArea.Height - 200) / 2;
            lwListaFatture.Margin = new Thickness(30, 170, 30, 0);
            
            lwListaTrattamenti.Height = (SystemParameters.WorkArea.Height - 200) / 2; 
            lwListaTrattamenti.Margin = new Thickness(30, 180 + lwListaTrattamenti.Height, 30, 0);
        }

        /// <summary>
        /// Shows an open dialog in FILES with the invoice file name proposed and returns the chosen
        /// path, or an empty string on cancel; when several files are picked, FileName holds only
        /// the first.
        /// </summary>
        public string GetCarrello()
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Filter = "Xlsx Files (.xlsx)|*.xlsx|Xls Files (.xls)|*.xls|All Files (*.*)|*.*";
	        openFileDialog1.FilterIndex = 1;
            openFileDialog1.InitialDirectory = m_dir + @"FILES\";
            openFileDialog1.FileName = m_FileFattureDatabase.Substring(m_FileFattureDatabase.LastIndexOf(@"\") + 1);
            openFileDialog1.Multiselect = true;
            bool? userClickedOK = openFileDialog1.ShowDialog();
            if (userClickedOK == true)
            {
                return openFileDialog1.FileName;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Same dialog for the treatment workbook, with the default name taken from
        /// m_FileTrattamenti.
        /// </summary>
        public string GetCarrello1()
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Filter = "Xlsx Files (.xlsx)|*.xlsx|Xls Files (.xls)|*.xls|All Files (*.*)|*.*";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.InitialDirectory = m_dir + @"FILES\";
            openFileDialog1.FileName = m_FileTrattamenti.Substring(m_FileTrattamenti.LastIndexOf(@"\") + 1);
            openFileDialog1.Multiselect = true;
            bool? userClickedOK = openFileDialog1.ShowDialog();
            if (userClickedOK == true)
            {
                return openFileDialog1.FileName;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Reads the invoice workbook in two passes over sheet 1. The first pass locates columns
        /// from the header row and copies raw rows into the list it returns; the second fills
        /// listaFatture and the list view from fixed columns. data is cleared on entry, so it stays
        /// empty until the caller assigns the result.
        /// </summary>
        public List<DataBase> GetExcelData()
        {
            data.Clear();
            cbFattura.Items.Clear();
            string path = m_FileFattureDatabase;
            // The dialog appears only when no path is set, for example after btXls_Click was
            // cancelled; the chosen path is then kept for later loads.
            if (string.IsNullOrEmpty(m_FileFattureDatabase))
            {
                path = m_FileFattureDatabase = GetCarrello();
            }
            if (string.IsNullOrEmpty(path))
            {
                return data;
            }

            List<DataBase> lista = new List<DataBase>();

            // A missing file gives an empty list, with no message and without starting Excel.
            if (!System.IO.File.Exists(path))
            {
                return lista;
            }

            MyApp = new Microsoft.Office.Interop.Excel.Application();
            MyApp.Visible = false;
            MyBook = MyApp.Workbooks.Open(path);
            MySheet = MyBook.Sheets[1]; // Excel sheets are 1-indexed

            // Row 3 is both the header row and the first row of the row pass below, which is why
            // the returned list holds the headers at index 0.
            int i = 3;
            bool isHeader = true;

            campi.vet = new List<string>();

            string values = "";
            int col = 0;
            // Headers are read from row 3 starting at column B, up to the first empty cell and at
            // most 500 columns. Matching is exact text, so "Data" or "DATA " with a trailing space
            // is not recognised.
            for (col = 0; col < 500; col++)
            {
                values = MySheet.Cells[3, col + 2].Text;
                if (string.IsNullOrEmpty(values))
                {
                    break;
                }

                campi.vet.Add(values);

                if (values == "NUMERO")
                {
                    iNumeroFattura = col;
                }

                if (values == "FORNITORE")
                {
                    iFornitore = col;
                }

                if (values == "DATA")
                {
                    iData = col;
                }

                if (values == "SKU")
                {
                    iSKU = col;
                }

                if (values == "DESCRIZIONE")
                {
                    iDescrizione = col;
                }

                if (values == "QTA")
                {
                    iQta = col;
                }

                if (values == "UM")
                {
                    iUM = col;
                }
                if (values == "QTAHL")
                {
                    iQTaHl = col;
                }

                if (values == "IMPONIBILE")
                {
                    iImponibile = col;
                }

                if (values == "IVA%")
                {
                    iIvaPerCento = col;
                }

                if (values == "IVA")
                {
                    iIva = col;
                }

                if (values == "IMPORTO")
                {
                    iImporto = col;
                }

                if (values == "COSTO UNITARIO")
                {
                    iCostoUnitario = col;
                }
            }

            // Each missing header raises a message. Without DATA or SKU no row can be read, so
            // the load stops there.
            if (iData == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo DATA");
            }
            if (iNumeroFattura == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo NUMERO");
            }
            if (iFornitore == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo FORNITORE");
            }
            if (iSKU == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo SKU");
            }
            if (iFornitore == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo FORNITORE");
            }

            if (iDescrizione == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo DESCRIZIONE");
            }
            if (iQta == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo QTA");
            }
                          
            if (iUM == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo UM");
            }
            if (iQTaHl == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo QTAHL");
            }

            if (iImponibile == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo IMPONIBILE");
            }

            if (iIvaPerCento == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo IVA%");
            }

            if (iIva == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo IVA");
            }

            if (iImporto == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo IMPORTO");
            }

            if (iCostoUnitario == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo COSTO UNITARIO");
            }

            if (iData == -1 || iSKU == -1)
            {
                listaFatture.Clear();
                MyBook.Close();
                System.Runtime.InteropServices.Marshal.ReleaseComObject(MyBook);
                MyApp.Quit();
                System.Runtime.InteropServices.Marshal.ReleaseComObject(MyApp);
                return lista;
            }
          
            // Rows are read until the first row whose column B is empty, so a blank in column B
            // ends the list even if later rows hold data. Each row gets exactly campi.vet.Count
            // cells, which keeps every vet aligned with the offsets.
            numeroCampi = col;
            while (MySheet.Cells[i, 2].Text != string.Empty)
            {
                DataBase d = new DataBase();
                d.vet = new List<string>();

                for (int z = 0; z < campi.vet.Count; z++)
                {
                    string v = MySheet.Cells[i, z + 2].Text;
                    d.vet.Add(v);
                }
                
                lista.Add(d);

                // The combo gets one entry per row after the header, in sheet order, which keeps
                // combo index k paired with lista[k + 1].
                if (!isHeader)
                {
                    cbFattura.Items.Add("Fatt. " + d.vet[iData] + " - " + d.vet[iSKU]);
                }
                else
                {
                    isHeader = false;
                }
                
                i++;
            }
            
            lwListaFatture.Items.Clear(); 

            listaFatture.Clear();
            // The second pass reads rows 4 to 250 by fixed position. i is raised before each read
            // and id counts every row visited, so ID is the row number minus 3: row 7 gives "4"
            // even when rows 5 and 6 were skipped as blank.
            i = 3;
            int id = 0;
            while (i < 250)
            {
                // isHeader is already false after the first pass, so this branch only runs if no
                // data row was read; then it skips one turn without moving i.
                if (isHeader)
                {
                    isHeader = false;
                    continue;
                }
                
                i++;
                id++;
                
                Fatture rigaFatt = new Fatture();
                // A row counts as empty only when both column A and column B are blank; it adds
                // nothing but still uses up its id.
                if (MySheet.Cells[i, 1].Text == string.Empty && MySheet.Cells[i, 2].Text == string.Empty)
                    continue;

                // Every cell goes through ToStringOrNull, so zero amounts such as "0,00" and the
                // values "*" and "NaN" show as blank in the list.
                rigaFatt.ID = ToStringOrNull(id.ToString());
                rigaFatt.Data = ToStringOrNull(MySheet.Cells[i, 2].Text);
                rigaFatt.Numero = ToStringOrNull(MySheet.Cells[i, 3].Text);
                rigaFatt.Fornitore = ToStringOrNull(MySheet.Cells[i, 4].Text);
                rigaFatt.Sku = ToStringOrNull(MySheet.Cells[i, 5].Text);
                rigaFatt.Descrizione = ToStringOrNull(MySheet.Cells[i, 6].Text);
                rigaFatt.UM = ToStringOrNull(MySheet.Cells[i, 7].Text);
                rigaFatt.Quantita = ToStringOrNull(MySheet.Cells[i, 8].Text);
                rigaFatt.QuantitaPerEttolitro = ToStringOrNull(MySheet.Cells[i, 9].Text);
                rigaFatt.Imponibile = ToStringOrNull(MySheet.Cells[i, 10].Text);
                rigaFatt.IvaPerCento = ToStringOrNull(MySheet.Cells[i, 11].Text);
                rigaFatt.Iva = ToStringOrNull(MySheet.Cells[i, 12].Text);
                rigaFatt.Importo = ToStringOrNull(MySheet.Cells[i, 13].Text);
                rigaFatt.CostoUnitario = ToStringOrNull(MySheet.Cells[i, 14].Text);

                listaFatture.Add(rigaFatt);
                
                lwListaFatture.Items.Add(rigaFatt);                   
            }
            // Excel is closed, quit and released after both passes; the results hold only strings
            // copied from cell text.
            MyBook.Close();
            System.Runtime.InteropServices.Marshal.ReleaseComObject(MyBook);
            MyApp.Quit();
            System.Runtime.InteropServices.Marshal.ReleaseComObject(MyApp);
            return lista;
        }

        /// <summary>
        /// Maps null, empty, "0,00", "0.00", "*" and "NaN" to an empty string and returns any other
        /// text unchanged. The result is never null, and only these exact strings match, so "0" or
        /// "0,000" pass through.
        /// </summary>
        public string ToStringOrNull(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            if (s.Equals("0,00"))
            {
                return string.Empty;
            }
            if (s.Equals("0.00"))
            {
                return string.Empty;
            }
            if (s.Equals("*"))
            {
                return string.Empty;
            }
            if (s.Equals("NaN"))
            {
                return string.Empty;
            }
            return s;
        }

        /// <summary>
        /// Reads the treatment workbook the same way as GetExcelData, with its own header set and
        /// offsets. Rows go to the returned list and to listaTrattamenti, and cbFattura1 gets one
        /// entry per treatment row.
        /// </summary>
        public List<DataBase> GetExcelData1()
        {
            data1.Clear();
            cbFattura1.Items.Clear();
            string path = m_FileTrattamenti;
            if (string.IsNullOrEmpty(m_FileTrattamenti))
            {
                path = m_FileTrattamenti = GetCarrello1();
            }
            if (string.IsNullOrEmpty(path))
            {
                return data1;
            }

            List<DataBase> lista = new List<DataBase>();

            if (!System.IO.File.Exists(path))
            {
                return lista;
            }

            MyApp = new Microsoft.Office.Interop.Excel.Application();
            MyApp.Visible = false;
            MyBook = MyApp.Workbooks.Open(path);
            MySheet = MyBook.Sheets[1]; // Excel sheets are 1-indexed

            int i = 3;
            bool isHeader = true;

            campi1.vet = new List<string>();

            string values = "";
            int col = 0;
            // Same header scan as for invoices. The offsets recorded here feed
            // CalcolaGiacenzaDiMagazzino, cbFattura1_SelectionChanged and StampaFileHTML.
            for (col = 0; col < 500; col++)
            {
                values = MySheet.Cells[3, col + 2].Text;
                if (string.IsNullOrEmpty(values))
                {
                    break;
                }

                campi1.vet.Add(values);

                if (values == "NUMERO")
                {
                    iNumeroFattura1 = col;
                }

                if (values == "FORNITORE")
                {
                    iRagioneSocialeFornitore1 = col;
                }

                if (values == "DATA")
                {
                    iData1 = col;
                }

                if (values == "SKU")
                {
                    iSKU1 = col;
                }

                if (values == "DESCRIZIONE")
                {
                    iDescrizione1 = col;
                }
                
                if (values == "QTAPFS")
                {
                    iQtaPfs1 = col;
                }

                if (values == "NR")
                {
                    iNR = col;
                }

                if (values == "H2OHL")
                {
                    iH2OHL = col;
                }

                if (values == "QTAPFSHL")
                {
                    iQTAPFSHL = col;
                }

                if (values == "SUPERFICIE")
                {
                    iSUPERFICIE = col;
                }

                if (values == "AVVERSITA")
                {
                    iAVVERSITA = col;
                }

                if (values == "NOTE")
                {
                    iNOTE = col;
                }

                if (values == "FIRMA")
                {
                    iFirma = col;
                }
            }

            // Messages cover DATA, SKU, DESCRIZIONE and the treatment columns; a missing NUMERO or
            // FORNITORE header gives no message on this sheet.
            if (iData1 == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo DATA");
            }

            if (iSKU1 == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo SKU");
            }

            if (iDescrizione1 == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo DESCRIZIONE");
            }

            if (iQtaPfs1 == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo QTAPFS");
            }

            if (iNR == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo NR");
            }

            if (iH2OHL == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo H2OHL");
            }

            if (iQTAPFSHL == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo QTAPFSHL");
            }
            
            if (iSUPERFICIE == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo SUPERFICIE");
            }

            if (iAVVERSITA == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo AVVERSITA");
            }

            if (iNOTE == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo NOTE");
            }

            if (iFirma == -1)
            {
                System.Windows.MessageBox.Show("Manca il campo FIRMA");
            }

            // Without DATA or SKU no row can be read, and without QTAPFS no stock: the load stops.
            if (iData1 == -1 || iSKU1 == -1 || iQtaPfs1 == -1)
            {
                listaTrattamenti.Clear();
                MyBook.Close();
                System.Runtime.InteropServices.Marshal.ReleaseComObject(MyBook);
                MyApp.Quit();
                System.Runtime.InteropServices.Marshal.ReleaseComObject(MyApp);
                return lista;
            }

            // Same row pass as for invoices: from row 3 until column B is blank, with the header
            // row kept at index 0.
            numeroCampi1 = col;
            while (MySheet.Cells[i, 2].Text != string.Empty)
            {
                DataBase d = new DataBase();
                d.vet = new List<string>();

                for (int z = 0; z < campi1.vet.Count; z++)
                {
                    string v = MySheet.Cells[i, z + 2].Text;
                    d.vet.Add(v);
                }

                lista.Add(d);

                if (!isHeader)
                {
                    cbFattura1.Items.Add("Tratt. " + d.vet[iData1] + " - " + d.vet[iSKU1]);
                }
                else
                {
                    isHeader = false;
                }

                i++;
            }
            
            lwListaTrattamenti.Items.Clear();

            listaTrattamenti.Clear();
            // Mirrors the invoice pass: rows 4 to 250, ID equal to the row number minus 3, and a
            // row skipped when columns A and B are both blank. Column A is only tested here;
            // Numero comes from column B.
            i = 3;
            int id = 0;
            while (i < 250)
            {
                if (isHeader)
                {
                    isHeader = false;
                    continue;
                }

                i++;
                id++;

                Trattamenti rigaTratt = new Trattamenti();
                
                string numero = MySheet.Cells[i, 1].Text;
                if (numero == string.Empty && MySheet.Cells[i, 2].Text == string.Empty)
                    continue;

                rigaTratt.ID = ToStringOrNull(id.ToString());
                rigaTratt.Numero = ToStringOrNull(MySheet.Cells[i, 2].Text);
                rigaTratt.Data = ToStringOrNull(MySheet.Cells[i, 3].Text);
                rigaTratt.Sku = ToStringOrNull(MySheet.Cells[i, 4].Text);
                rigaTratt.AcquaInEttolitri = ToStringOrNull(MySheet.Cells[i, 5].Text);
                rigaTratt.QuantitaPfsPerEttolitro = ToStringOrNull(MySheet.Cells[i, 6].Text);
                rigaTratt.QuantitaPfs = ToStringOrNull(MySheet.Cells[i, 7].Text);
                rigaTratt.Superficie = ToStringOrNull(MySheet.Cells[i, 8].Text);
                rigaTratt.Avversita = ToStringOrNull(MySheet.Cells[i, 9].Text);
                rigaTratt.Firma = ToStringOrNull(MySheet.Cells[i, 10].Text);
                rigaTratt.Note = ToStringOrNull(MySheet.Cells[i, 11].Text);

                listaTrattamenti.Add(rigaTratt);

                lwListaTrattamenti.Items.Add(rigaTratt);
            }

            MyBook.Close();
            System.Runtime.InteropServices.Marshal.ReleaseComObject(MyBook);
            MyApp.Quit();
            System.Runtime.InteropServices.Marshal.ReleaseComObject(MyApp);
            return lista;
        }

        /// <summary>
        /// Loads both workbooks and then annotates their rows. Both loads must finish first,
        /// because the stock figure for each invoice row reads both data and data1.
        /// </summary>
        private void btCarrello_Click(object sender, RoutedEventArgs e)
        {
            WaitWindow wait = new WaitWindow();
            wait.Show();

            data = GetExcelData();

            data1 = GetExcelData1();

            lwListaFatture.Items.Clear();

            // Every invoice row gets the stock of its SKU, so several rows for the same SKU all
            // show the same remaining quantity.
            foreach (Fatture fattura in listaFatture)
            {
                fattura.Magazzino = CalcolaGiacenzaDiMagazzino(fattura.Sku);
                lwListaFatture.Items.Add(fattura);
            }

            // controlliamo gli sku
            lwListaTrattamenti.Items.Clear();
            
            // A treatment whose SKU equals no invoice SKU gets its Note replaced by a warning,
            // losing what the sheet held. The comparison is exact text, so "ab1" and "AB1" differ.
            // Sku is never null here, because ToStringOrNull turns blank cells into empty strings,
            // so a treatment and an invoice that both lack a SKU match each other.
            foreach (Trattamenti trattamento in listaTrattamenti)
            {
                bool trovatoSku = false;
                foreach (Fatture fattura in listaFatture)
                {
                    if (trattamento.Sku.Equals(fattura.Sku))
                    {
                        trovatoSku = true;
                    }
                }
                if (!trovatoSku)
                {
                    trattamento.Note = "?? - No a magazzino";
                }

                lwListaTrattamenti.Items.Add(trattamento);
            }

            // The wait window closes only after both loads and both lists are done.
            wait.Close();
        }

        /// <summary>
        /// Lets the user pick an invoice workbook, makes it the one later loads read, and opens it
        /// through Process.Start. Cancelling sets the path to empty, so the next load asks for the
        /// file again.
        /// </summary>
        private void btXls_Click(object sender, RoutedEventArgs e)
        {
            m_FileFattureDatabase = GetCarrello();
            if (System.IO.File.Exists(m_FileFattureDatabase))
            {
                System.Diagnostics.Process.Start(m_FileFattureDatabase);
            }
        }

        /// <summary>
        /// Same for the treatment workbook: the pick becomes the path that GetExcelData1 reads.
        /// </summary>
        private void btXls1_Click(object sender, RoutedEventArgs e)
        {
            
            m_FileTrattamenti = GetCarrello1();
            if (System.IO.File.Exists(m_FileTrattamenti))
            {
                System.Diagnostics.Process.Start(m_FileTrattamenti);
            }
        }

        /// <summary>
        /// Stock for one SKU: sum of QTA over every invoice row with that exact SKU, minus QTAPFS
        /// of every treatment row with that SKU; a row with no readable quantity is skipped.
        /// For example, purchases of 10 and 5 and treatments of 2.5 and 1 give "11,500" (or
        /// "11.500", by the current culture, since "F3" keeps three decimals).
        /// </summary>
        public string CalcolaGiacenzaDiMagazzino(string sku)
        {
            double qtaTot = 0;
            
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].vet[iSKU].Equals(sku))
                {
                    try
                    {
                        qtaTot = qtaTot + Convert.ToDouble(data[i].vet[iQta]);
                    }
                    catch (Exception)
                    {
                        // A row with an unparsable quantity is skipped.
                        continue;
                    }
                    
                }
            }
            for (int i = 0; i < data1.Count; i++)
            {
                // Matching is by equality, as on the invoice side.
                if (data1[i].vet[iSKU1].Equals(sku))
                {
                    string qtaPfs = data1[i].vet[iQtaPfs1];
                    // A treatment row with no quantity is skipped.
                    if (string.IsNullOrEmpty(qtaPfs))
                        continue;
                    try
                    {
                        qtaTot = qtaTot - Convert.ToDouble(qtaPfs);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
            }
            return qtaTot.ToString("F3");
        }

        /// <summary>
        /// Returns the UM text of the first invoice row, in sheet order, whose SKU matches exactly,
        /// or an empty string when none does; the earliest invoice for a SKU decides its unit.
        /// </summary>
        public string GetUM(string sku)
        {
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].vet[iSKU].Equals(sku))
                {
                    return data[i].vet[iUM];
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Shows the picked invoice row and its stock in lbDisplay, then narrows the invoice list
        /// to the rows with the same invoice number.
        /// </summary>
        private void cbFattura_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The +1 skips data[0], the header row, so combo entry 0 is data[1].
            indiceNumeroFattura = cbFattura.SelectedIndex + 1;
            
            // The check is on the combo index, so the last combo entry still maps within data. A
            // column that the load found missing leaves the label and the list as they are.
            if (cbFattura.SelectedIndex < 0 || cbFattura.SelectedIndex > data.Count - 1 || iNumeroFattura == -1 || iDescrizione == -1 || iUM == -1)
            {
                return;
            }

            string anno = Anno;

            // The date conversion acts as a guard: when the DATA text does not parse as a date in
            // the current culture, the handler returns and leaves the label and the list
            // unchanged.
            try
            {
                anno = Convert.ToDateTime(data[indiceNumeroFattura].vet[iData]).Year.ToString();
            }
            catch (Exception)
            {
                return;
            }

            string datafattura = data[indiceNumeroFattura].vet[iData];
            string numerofattura = data[indiceNumeroFattura].vet[iNumeroFattura];
            string sku = data[indiceNumeroFattura].vet[iSKU];
            string descrizione = data[indiceNumeroFattura].vet[iDescrizione];
            string um = data[indiceNumeroFattura].vet[iUM];
            lbDisplay.Content = "Fattura n. " + numerofattura + " del " + datafattura + " - " + sku + " - Rimanenza: " + CalcolaGiacenzaDiMagazzino(sku) + " " + um;

            // listaFatture takes Numero from fixed column C, while numerofattura is read through
            // iNumeroFattura, so the filter matches only when the NUMERO header sits in column C.
            // A cleared selection returns early and keeps the last filter.
            lwListaFatture.Items.Clear();

            foreach (Fatture fattura in listaFatture)
            {
                if (fattura.Numero.Equals(numerofattura))
                {
                    lwListaFatture.Items.Add(fattura);
                }
            }
        }
        
        /// <summary>
        /// Shows the picked treatment's water, product quantity and quantity per hectolitre, with
        /// the unit found among the invoices through GetUM. It then lists every treatment with the
        /// same date text, not only the one picked.
        /// </summary>
        private void cbFattura1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            indiceNumeroFattura1 = cbFattura1.SelectedIndex + 1;
            
            // iUM is the invoice sheet's offset, so this handler also needs an invoice load that
            // found the UM header.
            if (cbFattura1.SelectedIndex < 0 || cbFattura1.SelectedIndex > data1.Count - 1 || iH2OHL == -1 || iQTAPFSHL == -1 || iUM == -1)
            {
                return;
            }

            string anno = Anno;

            try
            {
                anno = Convert.ToDateTime(data1[indiceNumeroFattura1].vet[iData1]).Year.ToString();
            }
            catch (Exception)
            {
                return;
            }

            string datafattura = data1[indiceNumeroFattura1].vet[iData1];
            string sku = data1[indiceNumeroFattura1].vet[iSKU1];
            string qtapfs = data1[indiceNumeroFattura1].vet[iQtaPfs1];
            string h2ohl = data1[indiceNumeroFattura1].vet[iH2OHL];
            string qtapfshl = data1[indiceNumeroFattura1].vet[iQTAPFSHL];
            
            lbDisplay.Content = "Trattamento del " + datafattura + " - " + sku + " - Acqua: " + h2ohl + " Hl - QtaPFS: " + qtapfs + " " + GetUM(sku) + " - Qta/Hl: " + qtapfshl + " " + GetUM(sku);

            lwListaTrattamenti.Items.Clear();

            // Data comes from fixed column C while datafattura is read through iData1; the exact
            // text comparison matches only when the DATA header is in column C and both cells show
            // the date the same way.
            foreach (Trattamenti trattamento in listaTrattamenti)
            {
                if (trattamento.Data.Equals(datafattura))
                {
                    lwListaTrattamenti.Items.Add(trattamento);
                }
            }
        }
                
        /// <summary>
        /// Writes and opens the treatment register.
        /// </summary>
        private void btThunderbird_Click(object sender, RoutedEventArgs e)
        {
            StampaFileHTML();
        }
        
        /// <summary>
        /// Writes the treatment register as an HTML table to m_FileHtml, then opens it through
        /// Process.Start. Rows come from data1, so the register reflects the last treatment load
        /// and has no rows before any load.
        /// </summary>
        public void StampaFileHTML()
        {
            // The TEMP folder is created under the base folder; the register itself goes to FILES.
            string path = m_dir + @"TEMP\";
            if (!System.IO.File.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            if (string.IsNullOrEmpty(m_FileHtml))
            {
                return;
            }
            
            // StreamWriter on a path creates the file or overwrites an existing one, so each run
            // replaces the previous register.
            StreamWriter Report = new StreamWriter(m_FileHtml);
            Report.WriteLine("<HTML><TITLE><HEAD>");
            Report.WriteLine("REGISTRO TRATTAMENTI");
            Report.WriteLine("</TITLE>");

            Report.WriteLine("<style type=\"text/css\">");

            Report.WriteLine(".Font {");
            Report.WriteLine("font-family: ");
            Report.WriteLine("Bernard MT Condensed");
            Report.WriteLine(",arial,Helvetica,sans-serif;");
            Report.WriteLine("font-size: 12px;");
            Report.WriteLine("}");

            Report.WriteLine(".ShdFotoMenu{");
            Report.WriteLine("font-family: arial,verdana,Helvetica,sans-serif;");
            Report.WriteLine("font-size: 12px;");
            Report.WriteLine("font-color: #fff;");
            Report.WriteLine("width: 100%;");
            Report.WriteLine("border: 2px solid #222;");
            Report.WriteLine("background: #E6E6FA;");
            Report.WriteLine("vertical-align: middle;");
            Report.WriteLine("-moz-box-shadow: 5px 5px 10px 7px #555;");
            Report.WriteLine("-webkit-box-shadow: 5px 5px 10px 7px #555;");
            Report.WriteLine("box-shadow: 5px 5px 10px 7px #555;");
            Report.WriteLine("}");

            Report.WriteLine("</style>");

            Report.WriteLine("</HEAD>");
            
            Report.WriteLine("<BODY>");
            Report.WriteLine("<br/>-<br/>");

            Report.WriteLine("<table class=\"ShdFotoMenu\" width=\"100%\" align=\"center\" valign=\"center\" border=\"1\">");
            
                Report.WriteLine("<TR>");
                Report.WriteLine("<TH>");
                Report.WriteLine("TRATTAMENTI CON PRODOTTI FITOSANITARI ANNO: " + Anno);
                Report.WriteLine("</TH>");
                Report.WriteLine("</TR>");

            Report.WriteLine("</table>");
                
            Report.WriteLine("<table class=\"ShdFotoMenu\" width=\"100%\" align=\"center\" valign=\"center\" border=\"1\">");

                Report.WriteLine("<TR>");
                Report.WriteLine("<TH>"); Report.WriteLine("DATA"); Report.WriteLine("</TH>");
                Report.WriteLine("<TH>"); Report.WriteLine("NOME COMMERCIALE PRODOTTO FITOSANITARIO"); Report.WriteLine("</TH>");
                Report.WriteLine("<TH>"); Report.WriteLine("QUANTITA IMPIEGATA"); Report.WriteLine("</TH>");
                Report.WriteLine("<TH>"); Report.WriteLine("SUPERFICIE TRATTATA"); Report.WriteLine("</TH>");
                Report.WriteLine("<TH>"); Report.WriteLine("AVVERSITA"); Report.WriteLine("</TH>");
                Report.WriteLine("<TH>"); Report.WriteLine("NOME DI CHI EFFETTUA IL TRATTAMENTO"); Report.WriteLine("</TH>");
                Report.WriteLine("<TH>"); Report.WriteLine("NOTE"); Report.WriteLine("</TH>");
                Report.WriteLine("</TR>");

                // Starts at 1 to skip data1[0], the header row, and writes cells as Excel
                // displayed them, without ToStringOrNull. The product name column shows the SKU
                // text, and every offset used must have been found by the last treatment load.
                for (int i = 1; i < data1.Count; i++)
                {
                    Report.WriteLine("<TR>");

                    Report.WriteLine("<TD align=\"center\">"); Report.WriteLine(data1[i].vet[iData1]); Report.WriteLine("</TD>");
                    Report.WriteLine("<TD align=\"center\">"); Report.WriteLine(data1[i].vet[iSKU1]); Report.WriteLine("</TD>");
                    Report.WriteLine("<TD align=\"center\">"); Report.WriteLine(data1[i].vet[iQtaPfs1]);  Report.WriteLine("</TD>");
                    Report.WriteLine("<TD align=\"center\">"); Report.WriteLine(data1[i].vet[iSUPERFICIE]);  Report.WriteLine("</TD>");
                    Report.WriteLine("<TD align=\"center\">"); Report.WriteLine(data1[i].vet[iAVVERSITA]); Report.WriteLine("</TD>");
                    Report.WriteLine("<TD align=\"center\">"); Report.WriteLine(data1[i].vet[iFirma]); Report.WriteLine("</TD>");
                    Report.WriteLine("<TD align=\"left\">"); Report.WriteLine(data1[i].vet[iNOTE]); Report.WriteLine("</TD>");

                    Report.WriteLine("</TR>");
                }
             
            Report.WriteLine("</table>");

            Report.WriteLine("</body>");
            Report.WriteLine("</html>");

            Report.Close();

            Process.Start(m_FileHtml);
        }

        /// <summary>
        /// PreviewMouseDoubleClick tunnels down from the window, so a double-click anywhere inside
        /// it, list rows included, shows the information box; the event is not marked handled, so
        /// the controls still receive it.
        /// </summary>
        private void Window_PreviewMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.MessageBox.Show("PFS2023 1.0 - Copyright 2021-2023 - powered by Landevel Garveno - rev. 18/04/2023", "PFS2023 by Landevel Garveno", MessageBoxButton.OK);
        }
    }
}
