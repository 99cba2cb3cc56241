/*
 * Writes pieces of an HTML offer document to a StreamWriter the caller owns: the page head with
 * its title and CSS classes, title and separator rows, a column header row, one row per item and
 * total rows. The caller writes the page head first, then the rows in whatever order the document
 * needs. iTipoOfferta picks the layout. Type 1 shows list price, discount family, total discount
 * and both net prices. Type 2 shows only the net prices, and type 3 shows none of them.
 * StampaHTMLParziale ties the row writers together by writing a header, writing every item row and
 * summing the net totals those rows return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using static METEL.MainWindow;

namespace METEL
{
    /// <summary>
    /// Holds no state: every method writes straight to the writer it is given, so one instance can
    /// serve any number of files.
    /// </summary>
    public class Html
    {
        /// <summary>
        /// Grey separator row whose single cell spans nine columns; the non-breaking space keeps
        /// the cell from being empty.
        /// </summary>
        public void StampaSeparatoreHTML(StreamWriter objWriter)
        {
            objWriter.WriteLine("<TR>");
            objWriter.WriteLine("<TH class=\"Font\" bgcolor=\"#BBBBBB\" align=\"center\" colspan=\"9\">");
            objWriter.WriteLine("&nbsp");
            objWriter.WriteLine("</TH>");
            objWriter.WriteLine("</TR>");
        }
        public void StampaSeparatoreHTML(StreamWriter objWriter, int iTipoOfferta)
        {
            objWriter.WriteLine("<TR>");
            // The span follows the offer type: 14 for type 1, 10 for type 2 and 8 for type 3.
            switch (iTipoOfferta)
            {
                case 1:
                    objWriter.WriteLine("<TH class=\"Font\" bgcolor=\"#BBBBBB\" align=\"center\" colspan=\"14\">");
                    break;
                case 2:
                    objWriter.WriteLine("<TH class=\"Font\" bgcolor=\"#BBBBBB\" align=\"center\" colspan=\"10\">");
                    break;
                case 3:
                    objWriter.WriteLine("<TH class=\"Font\" bgcolor=\"#BBBBBB\" align=\"center\" colspan=\"8\">");
                    break;
            }

            objWriter.WriteLine("&nbsp");
            objWriter.WriteLine("</TH>");
            objWriter.WriteLine("</TR>");
        }
        /// <summary>
        /// Writes everything from the opening HTML tag through the closing HEAD, but no BODY or
        /// TABLE, so the caller must open those before writing any of the row methods' output.
        /// </summary>
        public void StampaIntestazioneFileHTML(StreamWriter objWriter, string RagioneSociale, string font)
        {
            objWriter.WriteLine("<HTML><TITLE>");
            objWriter.WriteLine(RagioneSociale);
            objWriter.WriteLine("</TITLE>");
            objWriter.WriteLine("<HEAD>");

            objWriter.WriteLine("<style type=\"text/css\">");
            objWriter.WriteLine(".Font {");
            objWriter.WriteLine("font-family: arial,");
            // The font value is written between "arial," and ",Helvetica", so it becomes an extra
            // family in the list for both the Font (14px) and Font2 (16px) classes.
            objWriter.WriteLine(font);
            objWriter.WriteLine(",Helvetica,sans-serif;");
            objWriter.WriteLine("font-size: 14px;");
            objWriter.WriteLine("}");
            objWriter.WriteLine(".Font2 {");
            objWriter.WriteLine("font-family: arial,");
            objWriter.WriteLine(font);
            objWriter.WriteLine(",Helvetica,sans-serif;");
            objWriter.WriteLine("font-size: 16px;");
            objWriter.WriteLine("}");
            objWriter.WriteLine(".ShdFotoMenu{");
            objWriter.WriteLine("font-family: arial,verdana,Helvetica,sans-serif;");
            objWriter.WriteLine("font-size: 12px;");
            objWriter.WriteLine("font-color: #fff;");
            objWriter.WriteLine("width: 100%;");
            objWriter.WriteLine("border: 2px solid #222;");
            objWriter.WriteLine("background: #E6E6FA;");
            objWriter.WriteLine("vertical-align: middle;");
            objWriter.WriteLine("-moz-box-shadow: 5px 5px 10px 7px #555;");
            objWriter.WriteLine("-webkit-box-shadow: 5px 5px 10px 7px #555;");
            objWriter.WriteLine("box-shadow: 5px 5px 10px 7px #555;");
            objWriter.WriteLine("}");
            objWriter.WriteLine("</style>");
            objWriter.WriteLine("</HEAD>");
        }
        /// <summary>
        /// Writes a single-cell title row for a group of items in the 14px Font class.
        /// </summary>
        public void StampaIntestazioneParziale(StreamWriter objWriter, string titoloParziale, int iTipoOfferta)
        {
            int conta = 0;
            // Span per offer type is 14, 10 or 8 for types 1 to 3, and 13 for any other value.
            switch (iTipoOfferta)
            {
                case 1:
                    conta = 14;
                    break;
                case 2:
                    conta = 10;
                    break;
                case 3:
                    conta = 8;
                    break;
                default:
                    conta = 13;
                    break;
            }
            objWriter.WriteLine("<TR>");
            objWriter.WriteLine("<TH class=\"Font\" colspan=\"" + conta.ToString() + "\">");
            objWriter.WriteLine(titoloParziale);
            objWriter.WriteLine("</TH>");
            objWriter.WriteLine("</TR>");
        }
        /// <summary>
        /// Same grey separator as StampaSeparatoreHTML, but with a fixed span of 10 whatever the
        /// offer type.
        /// </summary>
        public void StampaSeparatore(StreamWriter objWriter)
        {
            objWriter.WriteLine("<TR>");
            objWriter.WriteLine("<TH class=\"Font\" bgcolor=\"#BBBBBB\" align=\"center\" colspan=\"10\">");
            objWriter.WriteLine("&nbsp");
            objWriter.WriteLine("</TH>");
            objWriter.WriteLine("</TR>");
        }
        /// <summary>
        /// Writes the RagioneSociale text as a single-cell row in the larger Font2 class. The span
        /// is chosen as in StampaIntestazioneParziale, except that unknown types fall back to 14.
        /// </summary>
        public void StampaIntestazioneRagioneSociale(StreamWriter objWriter,
                                                     string RagioneSociale,
                                                     string codice,
                                                     int iTipoOfferta)
        {
            int conta = 0;
            switch (iTipoOfferta)
            {
                case 1:
                    conta = 14;
                    break;
                case 2:
                    conta = 10;
                    break;
                case 3:
                    conta = 8;
                    break;
                default:
                    conta = 14;
                    break;
            }
            objWriter.WriteLine("<TR>");
            objWriter.WriteLine("<TH class=\"Font2\" colspan=\"" + conta.ToString() + "\">");
            objWriter.WriteLine(RagioneSociale);
            objWriter.WriteLine("</TH>");
            objWriter.WriteLine("</TR>");
        }
        /// <summary>
        /// Column header row for the item table. Type 1 gets 11 columns (the five fixed ones, three
        /// list and discount columns, two net price columns and Nota), type 2 gets 8, and type 3 or
        /// any other value gets 6. StampaLinea must emit cells in the same order and under the same
        /// conditions, or values shift under the wrong headings.
        /// </summary>
        public void StampaIntestazioneTabella(StreamWriter objWriter, int iTipoOfferta)
        {
            objWriter.WriteLine("<TR>");
            objWriter.WriteLine("<TH>");
            objWriter.WriteLine("Pos");
            objWriter.WriteLine("</TH>");
            objWriter.WriteLine("<TH>");
            objWriter.WriteLine("Codice");
            objWriter.WriteLine("</TH>");
            objWriter.WriteLine("<TH>");
            objWriter.WriteLine("Qty");
            objWriter.WriteLine("</TH>");
            objWriter.WriteLine("<TH>");
            objWriter.WriteLine("Data Consegna");
            objWriter.WriteLine("</TH>");
            objWriter.WriteLine("<TH>");
            objWriter.WriteLine("Descrizione");
            objWriter.WriteLine("</TH>");
            if (iTipoOfferta == 1)
            {
                objWriter.WriteLine("<TH>");
                objWriter.WriteLine("Prezzo di Listino");
                objWriter.WriteLine("</TH>");
                objWriter.WriteLine("<TH>");
                objWriter.WriteLine("Famiglia Sconto");
                objWriter.WriteLine("</TH>");
                objWriter.WriteLine("<TH>");
                objWriter.WriteLine("Sconto Totale");
                objWriter.WriteLine("</TH>");
            }
            if (iTipoOfferta == 2 || iTipoOfferta == 1)
            {
                objWriter.WriteLine("<TH>");
                objWriter.WriteLine("Prezzo netto unitario");
                objWriter.WriteLine("</TH>");
                objWriter.WriteLine("<TH>");
                objWriter.WriteLine("Prezzo netto Totale");
                objWriter.WriteLine("</TH>");
            }
            objWriter.WriteLine("<TH>");
            objWriter.WriteLine("Nota");
            objWriter.WriteLine("</TH>");
            objWriter.WriteLine("</TR>");
        }
        /// <summary>
        /// Computes a line total from the item's text fields without writing anything. An empty
        /// Codice, no price at all or any parse failure gives 0.
        /// </summary>
        public double CalcolaLinea(Codici codici)
        {
            double qty = 1;
            double sconto = 0;
            double prezzoNettoUnitario = 0;
            double prezzoNettoTotale = 0;
            //Se sul codice ci sono dei campi vuoti, torno 0
            if (string.IsNullOrEmpty(codici.Codice))
                return 0;
            try
            {
                //Cerco di capire qual è il campo più importante intanto con il codice valorizzato
                if (!String.IsNullOrEmpty(codici.PrezzoListino))
                {
                    // The list price takes priority: when it is present, the stored
                    // PrezzoNettoTotale is never read. Quantity defaults to 1 and the discount to
                    // 0 when their fields are empty.
                    double prezzoListino = Convert.ToDouble(codici.PrezzoListino);
                    if (!String.IsNullOrEmpty(codici.Quantita))
                        qty = Convert.ToDouble(codici.Quantita);
                    if (!String.IsNullOrEmpty(codici.ScontoTotale))
                        sconto = Convert.ToDouble(codici.ScontoTotale);
                    // The discount is a percentage off the list price. For example, list price 100
                    // with discount 25 gives a unit price of 75, and quantity 3 then returns 225.
                    prezzoNettoUnitario = prezzoListino - (prezzoListino * sconto / 100);
                    return qty * prezzoNettoUnitario;
                }//Poi con il campo prezzo totale 
                else if (!String.IsNullOrEmpty(codici.PrezzoNettoTotale))
                {
                    // Used only when there is no list price; the stored total is returned as it
                    // stands, without applying the quantity.
                    prezzoNettoTotale = Convert.ToDouble(codici.PrezzoNettoTotale);
                    return prezzoNettoTotale;
                }
            }
            catch (Exception)
            {
                return 0;
            }
            //Se non ci sono valori di prezzo –> 0
            return 0;
        }
        /// <summary>
        /// Parses text with the current culture's number format. Null, empty and unparsable text
        /// all give 0, so callers cannot tell a real zero from bad input.
        /// </summary>
        public double GetDouble(string stringa)
        {
            if (string.IsNullOrEmpty(stringa))
                return 0;
            double valore = 0;
            try
            {
                valore = Convert.ToDouble(stringa);
            }
            catch (Exception)
            {

            }
            return valore;
        }
        /// <summary>
        /// Replaces null or empty values with a non-breaking space so every table cell has content.
        /// </summary>
        public string ToWrite(string stringa)
        {
            if (string.IsNullOrEmpty(stringa))
                return "&nbsp";
            return stringa;
        }
        /// <summary>
        /// Writes the header row, then one row per item, and returns the sum of the items' stored
        /// net totals. An empty list writes only the header and returns 0.
        /// </summary>
        public double StampaHTMLParziale(StreamWriter objWriter,
                                         List<Codici> _listaCodiciParziale,
                                         int iTipoOfferta,
                                         string titoloParziale)
        {
            StampaIntestazioneTabella(objWriter, iTipoOfferta);
            double TOTALE = 0;
            foreach (Codici codici in _listaCodiciParziale)
            {
                // Each row's contribution comes from StampaLinea, which parses PrezzoNettoTotale
                // and treats a missing or bad value as 0.
                TOTALE += StampaLinea(objWriter, codici, iTipoOfferta);
            }
            return TOTALE;
        }
        /// <summary>
        /// When IsCheck has a value, returns descrizione if it is non-empty and string.Empty
        /// otherwise, so a null description becomes "". When IsCheck is null, none of the tests
        /// match and descrizione is returned as it is, possibly null.
        /// </summary>
        public string GetTitoloParziale(string descrizione, Boolean? IsCheck)
        {
            if (string.IsNullOrEmpty(descrizione) && IsCheck == false)
                return string.Empty;
            if (!string.IsNullOrEmpty(descrizione) && IsCheck == false)
                return descrizione;
            if (string.IsNullOrEmpty(descrizione) && IsCheck == true)
                return string.Empty;
            if (!string.IsNullOrEmpty(descrizione) && IsCheck == true)
                return descrizione;

            return descrizione;
        }
        /// <summary>
        /// descrizione must not be null, because Equals is called on it before any other test.
        /// "INFORMATIVA" always gives true.
        /// </summary>
        public bool IsTotaleParziale(string codice, string descrizione, Boolean? IsCheck)
        {
            //Con Informativa considero sempre e comunque un titolo parziale
            if (descrizione.Equals("INFORMATIVA"))
                return true;
            // Both branches give the same answers, so apart from "INFORMATIVA" the result depends
            // only on IsCheck: true gives true, false gives false, and null falls through to true.
            bool blToReturn = true;
            if (string.IsNullOrEmpty(codice))
            {
                if (string.IsNullOrEmpty(descrizione) && IsCheck == false)
                    return false;
                if (!string.IsNullOrEmpty(descrizione) && IsCheck == false)
                    return false;
                if (string.IsNullOrEmpty(descrizione) && IsCheck == true)
                    return true;
                if (!string.IsNullOrEmpty(descrizione) && IsCheck == true)
                    return true;
            }
            else
            {
                if (string.IsNullOrEmpty(descrizione) && IsCheck == false)
                    return false;
                if (!string.IsNullOrEmpty(descrizione) && IsCheck == false)
                    return false;
                if (string.IsNullOrEmpty(descrizione) && IsCheck == true)
                    return true;
                if (!string.IsNullOrEmpty(descrizione) && IsCheck == true)
                    return blToReturn;
            }

            return blToReturn;
        }
        /// <summary>
        /// A non-empty title gives true whatever IsCheck is. An empty or null title gives false
        /// when IsCheck is true or false, but true when IsCheck is null, because it falls through
        /// to the default.
        /// </summary>
        public bool IsTitoloParziale(string titoloParziale, Boolean? IsCheck)
        {
            bool blToReturn = true;
            if (string.IsNullOrEmpty(titoloParziale) && IsCheck == false)
                return false;
            if (!string.IsNullOrEmpty(titoloParziale) && IsCheck == false)
                return true;
            if (string.IsNullOrEmpty(titoloParziale) && IsCheck == true)
                return false;
            if (!string.IsNullOrEmpty(titoloParziale) && IsCheck == true)
                return blToReturn;
            return blToReturn;
        }
        /// <summary>
        /// The label cell spans 5 columns and the value cell spans conta, so the row spans 14 for
        /// type 1, 11 for type 2 and 9 for type 3.
        /// </summary>
        public void StampaTotale(StreamWriter objWriter,
                                 string descrizione,
                                 string strValore,
                                 int iTipoOfferta)
        {
            int conta = 0;
            switch (iTipoOfferta)
            {
                case 1:
                    conta = 9;
                    break;
                case 2:
                    conta = 6;
                    break;
                case 3:
                    conta = 4;
                    break;
                default:
                    conta = 9;
                    break;
            }
            objWriter.WriteLine("<TR>");
            objWriter.WriteLine("<TH class=\"Font2\" align=\"center\" colspan=\"5\">");
            objWriter.WriteLine("TOTALE " + descrizione);
            objWriter.WriteLine("</TH>");
            objWriter.WriteLine("<TH class=\"Font2\" align=\"center\" colspan=\"" + conta.ToString() + "\">");
            // strValore is printed as given, so the caller is responsible for its number format.
            objWriter.WriteLine(strValore + " EUR");
            objWriter.WriteLine("</TH>");
            objWriter.WriteLine("</TR>");
        }
        /// <summary>
        /// Writes a total row with a percentage taken off strValoreTotale. The label cell spans 5
        /// and the value cell spans 8, 5 or 3, which gives rows of 13, 10 or 8 columns.
        /// </summary>
        public void StampaTotaleConExtra(StreamWriter objWriter,
                                         string descrizione,
                                         string strValoreTotale,
                                         string extra,
                                         int iTipoOfferta)
        {
            // An empty or null extra writes no row at all.
            if (string.IsNullOrEmpty(extra))
                return;
            int conta = 0;
            switch (iTipoOfferta)
            {
                case 1:
                    conta = 8;
                    break;
                case 2:
                    conta = 5;
                    break;
                case 3:
                    conta = 3;
                    break;
                default:
                    conta = 8;
                    break;
            }

            // Neither parse is caught here, so non-numeric text for the total or the extra throws
            // out to the caller.
            double strV = Convert.ToDouble(strValoreTotale);
            double extraV = Convert.ToDouble(extra);
            // The extra percentage is subtracted. For example, a total of 200 with an extra of 10
            // gives 200 - 20 = 180.
            double totaleConExtra = strV - ((strV * extraV) / 100);

            objWriter.WriteLine("<TR>");
            objWriter.WriteLine("<TH class=\"Font2\" align=\"center\" colspan=\"5\">");
            objWriter.WriteLine("TOTALE CON EXTRA " + extra + "% " + descrizione);
            objWriter.WriteLine("</TH>");
            objWriter.WriteLine("<TH class=\"Font2\" align=\"center\" colspan=\"" + conta.ToString() + "\">");
            // F2 gives two decimals using the current culture's separator, so the 180 above prints
            // as "180.00" or "180,00".
            objWriter.WriteLine(totaleConExtra.ToString("F2") + " EUR");
            objWriter.WriteLine("</TH>");
            objWriter.WriteLine("</TR>");
        }
        /// <summary>
        /// Adds tempoMinimo days to today, one day at a time, and returns the date in the current
        /// culture's short date format. An empty value returns string.Empty, non-integer text
        /// throws from Convert.ToInt32, and zero or a negative value returns today.
        /// </summary>
        private string DataDiConsegnaDaTempoMinimoDiProduzione(string tempoMinimo)
        {
            DateTime dtConsegna = DateTime.Now;
            int giorniCliente = 0;
            if (!string.IsNullOrEmpty(tempoMinimo))
            {
                giorniCliente = Convert.ToInt32(tempoMinimo);
                for (int i = 0; i < giorniCliente; i++)
                {
                    dtConsegna = dtConsegna.AddDays(1);
                    // Landing on a Saturday jumps straight to Monday, so weekends are not counted.
                    // For example, from a Friday one day gives Monday and two days give Tuesday. A
                    // start on Saturday still lands on Sunday first.
                    if (dtConsegna.DayOfWeek == DayOfWeek.Saturday)
                    {
                        dtConsegna = dtConsegna.AddDays(2);
                    }
                }
                return dtConsegna.ToShortDateString();
            }
            return string.Empty;
        }
        /// <summary>
        /// Writes one item row with the same cells and conditions as StampaIntestazioneTabella,
        /// using ToWrite so empty fields become non-breaking spaces.
        /// </summary>
        public double StampaLinea(StreamWriter objWriter, Codici codici, int iTipoOfferta)
        {

            objWriter.WriteLine("<TR>");
            objWriter.WriteLine("<TD align=\"center\">");
            objWriter.WriteLine(ToWrite(codici.ID));
            objWriter.WriteLine("</TD>");
            objWriter.WriteLine("<TD align=\"left\">");
            objWriter.WriteLine(ToWrite(codici.Codice));
            objWriter.WriteLine("</TD>");
            objWriter.WriteLine("<TD align=\"center\">");
            objWriter.WriteLine(ToWrite(codici.Quantita));
            objWriter.WriteLine("</TD>");
            objWriter.WriteLine("<TD align=\"center\">");
            objWriter.WriteLine(ToWrite(codici.Disponibilita));
            objWriter.WriteLine("</TD>");
            objWriter.WriteLine("<TD align=\"left\">");
            objWriter.WriteLine(ToWrite(codici.Descrizione));
            objWriter.WriteLine("</TD>");
            if (iTipoOfferta == 1)
            {
                objWriter.WriteLine("<TD align=\"center\">");
                objWriter.WriteLine(ToWrite(codici.PrezzoListino));
                objWriter.WriteLine("</TD>");
                objWriter.WriteLine("<TD align=\"center\">");
                objWriter.WriteLine(ToWrite(codici.FamigliaSconto));
                objWriter.WriteLine("</TD>");
                objWriter.WriteLine("<TD align=\"center\">");
                objWriter.WriteLine(ToWrite(codici.ScontoTotale));
                objWriter.WriteLine("</TD>");
            }
            if (iTipoOfferta == 1 || iTipoOfferta == 2)
            {
                objWriter.WriteLine("<TD align=\"center\">");
                objWriter.WriteLine(ToWrite(codici.PrezzoNettoUnitario));
                objWriter.WriteLine("</TD>");
                objWriter.WriteLine("<TD align=\"center\">");
                objWriter.WriteLine(ToWrite(codici.PrezzoNettoTotale));
                objWriter.WriteLine("</TD>");
            }
            objWriter.WriteLine("<TD>");
            objWriter.WriteLine(ToWrite(codici.Nota));
            objWriter.WriteLine("</TD>");
            objWriter.WriteLine("</TR>");
            // Returns the stored net total parsed by GetDouble, not the value CalcolaLinea would
            // compute, so an item with only a list price adds 0 to the group total.
            return GetDouble(codici.PrezzoNettoTotale);
        }
    }
}
