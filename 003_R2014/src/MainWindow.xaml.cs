/*
 * Steps one window through a fixed sequence of prayers, one step per click, and shows the text of
 * the current step. Form_Load fills three lists: ls holds one code per step, lm holds twenty
 * mystery texts in four groups of five, and lmisteri holds the four group titles in the same group
 * order. Form_Load also picks the group from the current weekday. The forward and back handlers
 * move index through ls and keep indexAve, the count of "A" steps since the last reset, in line
 * with the position, then call View. View maps the code at index to a title and a text and sizes
 * the counter button.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace R2014
{
    /// <summary>
    /// Logica di interazione per MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region GLOBAL DEFINITION
        /// <summary>
        /// Step sequence read through index: 91 codes. It opens with nine codes (I D G C P E N R
        /// G), then has five blocks of sixteen, each a digit 1 to 5 followed by P, ten A, then G L
        /// O M, and closes with S F. View has a case for every code stored here, so a new code
        /// needs a new case there.
        /// </summary>
        public List<string> ls;
        /// <summary>
        /// Mystery texts, read as lm[mistero * 5 + digit - 1], so the order of the four groups here
        /// has to match lmisteri; e.g. mistero 2 and step "3" read lm[12].
        /// </summary>
        public List<string> lm;
        /// <summary>
        /// Group titles indexed by mistero, 0 to 3, prefixed to the ordinal in View's title for
        /// digit steps.
        /// </summary>
        public List<string> lmisteri;
        #endregion
        public MainWindow()
        {
            // InitializeComponent creates the named controls from the XAML, so it has to run
            // before Form_Load, which hides btAve.
            InitializeComponent();
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            Form_Load();
        }
        #region PROPERTI
        /// <summary>
        /// Position in ls of the step on screen; it is -1 until the first forward click, after
        /// which both handlers keep it between 0 and ls.Count - 1.
        /// </summary>
        public int index { get; set; }
        /// <summary>
        /// Mystery group, 0 to 3, chosen once from the weekday in Form_Load; it selects both the
        /// title in lmisteri and the block of five texts in lm.
        /// </summary>
        public int mistero { get; set; }
        /// <summary>
        /// Number of "A" steps since the last "P" or "G", shown on btAve and used for its width;
        /// the back handler rebuilds it from the step being left.
        /// </summary>
        public int indexAve { get; set; }
        /// <summary>
        /// Title of the current step, copied onto btOK by View.
        /// </summary>
        public string Descrizione { get; set; }
        public string day { get; set; }
        public bool avanti { get; set; }
        #endregion
        #region CONTROLS
        /// <summary>
        /// Builds the three lists and resets the navigation state; calling it again rebuilds them
        /// and puts index back before the first step.
        /// </summary>
        public void Form_Load()
        {

            lmisteri = new List<string>();
            lmisteri.Add("DELLA GIOIA");
            lmisteri.Add("DELLA GLORIA");
            lmisteri.Add("DEL DOLORE");
            lmisteri.Add("DELLA LUCE");


            ls = new List<string>();
            ls.Add("I");
            ls.Add("D");
            ls.Add("G");
            ls.Add("C");
            ls.Add("P");
            ls.Add("E");
            ls.Add("N");
            ls.Add("R");
            ls.Add("G");
            // Digits mark the start of each mystery block; View turns "1" to "5" into an offset
            // into lm.
            ls.Add("1");
            ls.Add("P");
            // Ten "A" entries per block; each raises indexAve by one on a forward click, so a full
            // block reaches 10 before the following "G" clears it.
            ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A");
            ls.Add("G");
            ls.Add("L");
            ls.Add("O");
            ls.Add("M");
            ls.Add("2");
            ls.Add("P"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A");
            ls.Add("G");
            ls.Add("L");
            ls.Add("O");
            ls.Add("M");
            ls.Add("3");
            ls.Add("P"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A");
            ls.Add("G");
            ls.Add("L");
            ls.Add("O");
            ls.Add("M");
            ls.Add("4");
            ls.Add("P"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A");
            ls.Add("G");
            ls.Add("L");
            ls.Add("O");
            ls.Add("M");
            ls.Add("5");
            ls.Add("P"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A"); ls.Add("A");
            ls.Add("G");
            ls.Add("L");
            ls.Add("O");
            ls.Add("M");
            // S and F close the sequence; F is the last entry, where the forward handler stops.
            ls.Add("S");
            ls.Add("F");

            lm = new List<string>();
            // Each entry is a heading and a quotation joined with CRLF, so the two parts show on
            // separate lines.
            lm.Add("ANNUNCIAZIONE DELL'ANGELO A MARIA" + "\r\n" +
                   "L'Angelo entrando da lei, disse:\"Ti saluto, o piena di grazia, il Signore è con te\"");
            lm.Add("VISITA DI MARIA A SANTA ELISABETTA" + "\r\n" +
                   "Elisabetta fu piena di Spirito Santo ed esclamò a gran voce:" + "\r\n" +
                   "\"Benedetta tu fra le donne, e benedetto è il frutto del tuo grembo! A che debbo che la madre del mio Signore venga a me?\"");
            lm.Add("NASCITA DI GESU'" + "\r\n" +
                   "Mentre si trovavano in quel luogo, si compirono per lei i giorni del parto. Diede alla luce il suo figlio primogenito," + "\r\n" +
                   "lo avvolse in fasce e lo depose in una mangiatoia, perché non c'era posto per loro nell'albergo.");
            lm.Add("PRESENTAZIONE DI GESU' AL TEMPIO" + "\r\n" +
                   "Quando venne il tempo della loro purificazione secondo la legge di Mosé, portarono il bambino a Gerusalemme per offrirlo al Signore.");
            lm.Add("RITROVAMENTO DI GESU' NEL TEMPIO" + "\r\n" +
                   "Dopo tre giorni lo trovarono nel tempio, seduto in mezzo ai dottori, mentre li ascoltava e li interrogava.");
            // Entries 5 to 9 form the group for lmisteri[1]; entries 10 to 14 and 15 to 19 follow
            // for groups 2 and 3.
            lm.Add("RISURREZIONE DI GESU'" + "\r\n" +
                   "Perché cercate tra i morti colui che è vivo? Non è qui, è risuscitato.");
            lm.Add("ASCENSIONE DI GESU' AL CIELO" + "\r\n" +
                   "Detto questo, mentre essi guardavano, fu elevato in alto sotto i loro occhi e una nube lo sottrasse al loro sguardo.");
            lm.Add("DISCESA DELLO SPIRITO SANTO" + "\r\n" +
                   "Apparvero loro lingue come di fuoco che si dividevano e si posarono su ciascuno di loro;" + "\r\n" +
                   "ed essi furono tutti pieni di Spirito Santo.");
            lm.Add("ASSUNZIONE DI MARIA AL CIELO" + "\r\n" +
                   "Maria, sollevata verso la gloria, per specialissimo privilegio, anticipa il destino riservato a tutti i giusti.");
            lm.Add("INCORONAZIONE DI MARIA REGINA DEL CIELO E DELLA TERRA" + "\r\n" +
                   "Coronata di gloria Maria rifulge quale Regina del cielo e Madre della Chiesa.");
            lm.Add("AGONIA DI GESU' NELL'ORTO DEGLI ULIVI" + "\r\n" +
                   "Giunsero intanto a un podere chiamato Getsemani," + "\r\n" +
                   "ed egli disse ai suoi discepoli:\"Sedetevi qui mentre io prego\"");
            lm.Add("FLAGELLAZIONE DI GESU' ALLA COLONNA" + "\r\n" +
                   "Allora Pilato rilasciò loro Barabba e, dopo aver fatto flagellare Gesù," + "\r\n" +
                   "lo consegnò ai soldati perché fosse crocifisso.");
            lm.Add("INCORONAZIONE DI SPINE" + "\r\n" +
                   "Allora i soldati.., spogliatolo, gli misero addosso un manto scarlatto" + "\r\n" +
                   "e intrecciata una corona di spine, gliela posero sul capo.");
            lm.Add("SALITA DI GESU' AL CALVARIO" + "\r\n" +
                   "Dopo averlo così schernito, lo spogliarono del mantello, gli fecero indossare i suoi vestiti e lo portarono via per crocifiggerlo.");
            lm.Add("CROCIFISSIONE E MORTE DI GESU'" + "\r\n" +
                   "Verso le tre, Gesù gridò a gran voce:\"Dio mio, Dio mio, perché mi hai abbandonato?\"" + "\r\n" +
                   "...E..., emesso un alto grido, spirò.");
            lm.Add("BATTESIMO DI GESU'" + "\r\n" +
                   "In quei giorni Gesù venne da Nazaret di Galilea e fu Battezzato nel Giordano da Giovanni.");
            lm.Add("NOZZE DI CANA" + "\r\n" +
                   "Tre giorni dopo, ci fu uno sposalizio a Cana di Galilea, e c'era la madre di Gesù.");
            lm.Add("PROCLAMAZIONE DEL REGNO DI DIO" + "\r\n" +
                   "Gesù si recò nella Galilea predicando il vangelo di Dio e diceva:\"Il tempo è compiuto e il regno di Dio è vicino;" + "\r\n" +
                   "convertitevi e credete al vangelo.");
            lm.Add("TRASFIGURAZIONE DI GESU' SUL MONTE TABOR" + "\r\n" +
                   "Dopo sei giorni, Gesù prese con sè Pietro, Giacomo e Giovanni e li portò sopra un monte alto, in un luogo appartato," + "\r\n" +
                   "loro soli,. Si trasfigurò davanti a loro e le sue vesti divennero splendenti, bianchissime.");
            lm.Add("ISTITUZIONE DELL'EUCARESTIA" + "\r\n" +
                   "Mentre mangiavano, prese il pane..dicendo:\"Prendete questo è il mio corpo\"." + "\r\n" +
                   "Poi preseil calice..e disse\"Questo è il mio sangue\".");
            // -1 puts the position before the first step, so the first forward click lands on
            // index 0, code "I".
            index = -1;
            indexAve = 0;
            // The counter button stays hidden until View first runs.
            btAve.Visibility = System.Windows.Visibility.Hidden;


            // DayOfWeek.ToString returns the English enum name whatever the UI culture, so the
            // string cases below match on any system.
            day = System.DateTime.Now.DayOfWeek.ToString();
            // Each of the seven names maps to a group; e.g. Thursday gives mistero 3, so the
            // blocks read lm[15] to lm[19]. The default case matches none of them and leaves
            // mistero at its previous value, 0 on first load.
            switch (day)
            {
                default: break;
                case "Saturday":
                case "Monday": mistero = 0; break;
                case "Sunday":
                case "Wednesday": mistero = 1; break;
                case "Tuesday":
                case "Friday": mistero = 2; break;
                case "Thursday": mistero = 3; break;
            }
        }
        /// <summary>
        /// Renders ls[index]; index must already be in range, which both click handlers ensure
        /// before calling, since -1 would make the list indexer throw.
        /// </summary>
        public void View()
        {

            string m = ls[index];
            switch (m)
            {
                case "A":
                    Descrizione = "AVE MARIA";
                    btLabel.Content = "AVE, O MARIA, Piena di Grazia, il Signore è con te, tu sei benedetta fra le donne e benedetto è il frutto del tuo seno: Gesù.\r\nSanta Maria, Madre di Dio, prega per noi peccatori, adesso e nell’ora della nostra morte. Amen ";
                    // Only the "A", "P" and digit cases set the colour; the others keep the last
                    // colour set, so after a digit's Navy the next "P" turns the text back to
                    // black.
                    btLabel.Foreground = System.Windows.Media.Brushes.Black;
                    break;
                case "P":
                    Descrizione = "PADRE NOSTRO";
                    btLabel.Content = "PADRE NOSTRO che sei nei cieli, sia santificato il Tuo nome, venga il Tuo regno, sia fatta la Tua volontà, come in cielo così in terra.\r\nDacci oggi il nostro pane quotidiano, e rimetti a noi i nostri debiti come noi li rimettiamo ai nostri debitori,\r\ne non ci indurre in tentazione, ma liberaci dal male. Amen";
                    btLabel.Foreground = System.Windows.Media.Brushes.Black;
                    break;
                case "G":
                    Descrizione = "GLORIA";
                    btLabel.Content = "GLORIA AL PADRE, al Figlio ed allo Spirito Santo, come era nel principio, ora e sempre nei secoli dei secoli,Amen.";
                    break;
                case "O":
                    Descrizione = "O GESU'";
                    btLabel.Content = "O GESU' perdona le nostre colpe, preservaci dal fuoco dell'inferno,\r\nporta in cielo tutte le anime specialmente le più bisognose della tua misericordia.";
                    break;
                case "M":
                    Descrizione = "MARIA";
                    btLabel.Content = "MARIA REGINA  DELLA PACE, prega per noi.";
                    break;
                case "S":
                    Descrizione = "SALVE REGINA";
                    btLabel.Content = "Salve Regina, Madre di Misericordia, vita dolcezza e speranza nostra, salve. A te ricorriamo, esuli figli di Eva;\r\na te sospiriamo gementi e piangenti in questa valle di lacrime. Orsù dunque, avvocata nostra, rivolgi a noi gli occhi tuoi misericordiosi.\r\nE mostraci, dopo questo esilio, Gesù, il frutto benedetto del tuo seno. O clemente, o pia, o dolce Vergine Maria.";
                    break;
                case "F":
                    Descrizione = "FINE";
                    btLabel.Content = "Nel Nome del Padre del Figlio e dello Spirito Santo";
                    break;
                case "I":
                    Descrizione = "INIZIO";
                    btLabel.Content = "Nel Nome del Padre del Figlio e dello Spirito Santo";
                    break;
                case "D":
                    Descrizione = "O DIO";
                    btLabel.Content = "O DIO, vieni a salvarmi. Signore, vieni presto in mio aiuto.";
                    break;
                case "L":
                    Descrizione = "LODATO SEMPRE SIA";
                    btLabel.Content = "LODATO sempre sia il santissimo nome di Gesù, Giuseppe, Maria.";
                    break;
                case "C":
                    Descrizione = "CREDO";
                    btLabel.Content = "IO CREDO IN DIO, Padre Onnipotente, creatore del cielo e della terra; e in Gesù Cristo, suo unico Figlio, nostro Signore,\r\nil quale fu concepito di Spirito Santo nacque da Maria Vergine, patì sotto Ponzio Pilato, fu crocifisso, morì e fu sepolto;\r\ndiscese agli inferi; il terzo giorno risuscitò da morte; salì al cielo, siede alla destra di Dio Padre onnipotente;\r\ndi là verrà a giudicare i vivi e i morti.\r\n Credo nello Spirito Santo, la santa Chiesa Cattolica, la comunione dei Santi, la remissione dei peccati,\r\nla risurrezione della carne, la vita eterna. Amen";
                    break;
                // E, N and R show the same text as "A" under different titles, but the forward
                // handler does not count them in indexAve.
                case "E":
                    Descrizione = "AVE MARIA PER LA FEDE";
                    btLabel.Content = "AVE, O MARIA, Piena di Grazia, il Signore è con te, tu sei benedetta fra le donne e benedetto è il frutto del tuo seno: Gesù.\r\nSanta Maria, Madre di Dio, prega per noi peccatori, adesso e nell’ora della nostra morte. Amen ";
                    break;
                case "N":
                    Descrizione = "AVE MARIA PER LA SPERANZA";
                    btLabel.Content = "AVE, O MARIA, Piena di Grazia, il Signore è con te, tu sei benedetta fra le donne e benedetto è il frutto del tuo seno: Gesù.\r\nSanta Maria, Madre di Dio, prega per noi peccatori, adesso e nell’ora della nostra morte. Amen ";
                    break;
                case "R":
                    Descrizione = "AVE MARIA PER LA CARITA'";
                    btLabel.Content = "AVE, O MARIA, Piena di Grazia, il Signore è con te, tu sei benedetta fra le donne e benedetto è il frutto del tuo seno: Gesù.\r\nSanta Maria, Madre di Dio, prega per noi peccatori, adesso e nell’ora della nostra morte. Amen ";
                    break;
                // Digit steps index into lm by group and position: with mistero 1, "1" reads lm[5]
                // and "5" reads lm[9].
                case "1":
                    Descrizione = "PRIMO MISTERO " + lmisteri[mistero];
                    btLabel.Content = lm[mistero * 5];
                    btLabel.Foreground = System.Windows.Media.Brushes.Navy;
                    break;
                case "2":
                    Descrizione = "SECONDO MISTERO " + lmisteri[mistero];
                    btLabel.Content = lm[mistero * 5 + 1];
                    btLabel.Foreground = System.Windows.Media.Brushes.Navy;
                    break;
                case "3":
                    Descrizione = "TERZO MISTERO " + lmisteri[mistero];
                    btLabel.Content = lm[mistero * 5 + 2];
                    btLabel.Foreground = System.Windows.Media.Brushes.Navy;
                    break;
                case "4":
                    Descrizione = "QUARTO MISTERO " + lmisteri[mistero];
                    btLabel.Content = lm[mistero * 5 + 3];
                    btLabel.Foreground = System.Windows.Media.Brushes.Navy;
                    break;
                case "5":
                    Descrizione = "QUINTO MISTERO " + lmisteri[mistero];
                    btLabel.Content = lm[mistero * 5 + 4];
                    btLabel.Foreground = System.Windows.Media.Brushes.Navy;
                    break;
            }
            btOK.Content = Descrizione;
            btAve.Visibility = System.Windows.Visibility.Visible;
            // A count of 0 shows an empty caption rather than "0".
            btAve.Content = indexAve > 0 ? indexAve.ToString() : "";
            // Width grows by 86 units per counted "A": a count of 3 gives 258 and 10 gives 860,
            // while 0 gives a zero-width button.
            btAve.Width = indexAve * 86;
        }
        /// <summary>
        /// Advances one step and updates indexAve from the step reached, before View reads it.
        /// </summary>
        private void btOK_Click_1(object sender, RoutedEventArgs e)
        {
            index++;
            // Clamping at the last entry makes further clicks redisplay "F" instead of reading
            // past the end.
            if (index >= ls.Count)
                index = ls.Count - 1;
            string m = ls[index];
            // Only A, P and G change the counter; e.g. from the tenth A (count 10) the next G
            // resets it to 0.
            switch (m)
            {
                case "A": indexAve++; break;
                case "P":
                case "G": indexAve = 0; break;
            }
            View();
        }
        /// <summary>
        /// Steps back one entry and restores the indexAve the forward handler had left at the
        /// previous step, by adjusting the counter from the step being left before moving.
        /// </summary>
        private void btIndietro_Click(object sender, RoutedEventArgs e)
        {
            // Before the first forward click nothing is shown, so there is nothing to step back
            // from.
            if (index < 0)
                return;
            if (index >= ls.Count)
                index = ls.Count - 1;

            string m = ls[index];
            // Each case gives the count the previous step had: a P, D, E, N or R is always
            // preceded by a step with count 0, and an A with count k by one with k - 1. Other
            // codes leave the count as it is, which already matches.
            switch (m)
            {
                case "E":
                case "N":
                case "R":
                case "D":
                case "P": indexAve = 0; break;
                case "A": indexAve--; break;
                // The G entries at index 2 and 8 follow steps with count 0, while every later G
                // follows the tenth A; e.g. leaving index 21 sets the count to 10 for the A at
                // index 20.
                case "G": if (index < 9)
                        indexAve = 0;
                    else
                        indexAve = 10;
                    break;
            }
            // Stepping back from index 0 clamps to 0 and redisplays "I".
            index--;
            if (index < 0)
                index = 0;
            View();
        }
        #endregion
    }
}
