/*
 * Shows a prayer text one line at a time in a WPF window. The constructor picks a text file by
 * weekday, and GetListaRosario loads its lines into lista. The slider value is a 1-based position
 * into lista: btGo and btBack read it, move it by one, show that line and write the position back,
 * and slPosition_ValueChanged shows the line for any slider move. btGo also tracks progress
 * through the mysteries by matching markers in the shown text, and the two colour combo boxes map
 * names to brushes through listaColors and GetColors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.IO;
using System.Media;

namespace R2020
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Lines of the current file; position p on the slider shows lista[p - 1].
        /// </summary>
        public List<string> lista;
        public string fileRosario;
        /// <summary>
        /// Set to -1 on reset, but each button handler first overwrites it from the slider value.
        /// </summary>
        public int index;
        /// <summary>
        /// Folder of the executable, kept with its trailing backslash so file names can be appended
        /// directly.
        /// </summary>
        public string m_dir;
        /// <summary>
        /// Progress label; empty means no mystery marker has been seen since the last load.
        /// </summary>
        public string mistery;
        /// <summary>
        /// Colour names in the same order as the items of cbForeground and cbText, so a combo
        /// SelectedIndex indexes this list directly.
        /// </summary>
        public List<string> listaColors;

        public MainWindow()
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Keeps everything up to and including the last backslash, so a base directory ending
            // in a backslash is unchanged.
            m_dir = dir.Substring(0, dir.LastIndexOf(@"\") + 1);
            lista = new List<string>();
            // The order of these items matters: cbMisteri_SelectionChanged maps SelectedIndex 0 to
            // 6 to file names by position.
            cbMisteri.Items.Add("Misteri Gloriosi");
            cbMisteri.Items.Add("Misteri Gaudiosi");
            cbMisteri.Items.Add("Misteri Dolorosi");
            cbMisteri.Items.Add("Misteri Luminosi");
            cbMisteri.Items.Add("Coroncina Divina Misericordia");
            cbMisteri.Items.Add("Preghiere della Mattina");
            cbMisteri.Items.Add("Preghiere della Sera");
            DateTime now = DateTime.Now;
            // Chooses the text and combo entry for today; every weekday is covered, so the default
            // branch is never taken.
            switch (now.DayOfWeek)
            {
                case DayOfWeek.Sunday:
                case DayOfWeek.Wednesday:
                    fileRosario = m_dir + "Gloriosi.txt";
                    cbMisteri.SelectedIndex = 0;
                    break;
                case DayOfWeek.Monday:
                case DayOfWeek.Saturday:
                    fileRosario = m_dir + "Gioiosi.txt";
                    cbMisteri.SelectedIndex = 1;
                    break;
                case DayOfWeek.Tuesday:
                case DayOfWeek.Friday:
                    fileRosario = m_dir + "Dolorosi.txt";
                    cbMisteri.SelectedIndex = 2;
                    break;
                case DayOfWeek.Thursday:
                    fileRosario = m_dir + "Luminosi.txt";
                    cbMisteri.SelectedIndex = 3;
                    break;
                default: break;
            }
            string day = string.Empty;
            switch (now.DayOfWeek)
            {
                case DayOfWeek.Sunday:
                    day = "Domenica";
                    break;
                case DayOfWeek.Monday:
                    day = "Lunedì";
                    break;
                case DayOfWeek.Tuesday:
                    day = "Martedì";
                    break;
                case DayOfWeek.Wednesday:
                    day = "Mercoledì";
                    break;
                case DayOfWeek.Thursday:
                    day = "Giovedì";
                    break;
                case DayOfWeek.Friday:
                    day = "Venerdì";
                    break;
                case DayOfWeek.Saturday:
                    day = "Sabato";
                    break;
                default: break;
            }
            // Pads day and month to two digits, so 5 March 2024 gives "05/03/2024".
            this.Title = "ROSARIO R2024 - Rev. 01/01/2024 - " + day + " " + now.Day.ToString("D2") + "/" + now.Month.ToString("D2") + "/" + now.Year.ToString("D4");
            // For 10 text lines followed by an empty line, ret is 11 and Maximum is 10. For a
            // missing file, ret is 0 and Maximum is -1.
            int ret = GetListaRosario(fileRosario);
            slPosition.Minimum = 1;
            slPosition.Maximum = ret - 1;

            index = -1;
            mistery = "";

            // Visualizzazione del testo
            tbDisplay.FontSize = (int)(this.Width / 30); // impostazione caretteri funzione del ridimensionamento della pagina

            // Names must match the cases in GetColors; a name without a case there yields a null
            // brush.
            listaColors = new List<string>();
            listaColors.Add("White"); // White
            listaColors.Add("Red"); // Red
            listaColors.Add("Green"); // Green
            listaColors.Add("Blue"); // Blue
            listaColors.Add("Yellow"); // Yellow
            listaColors.Add("DarkRed");
            listaColors.Add("DarkGreen");
            listaColors.Add("DarkBlue");
            listaColors.Add("Transparent");
            listaColors.Add("YellowGreen");
            listaColors.Add("Tomato");
            listaColors.Add("SteelBlue");
            listaColors.Add("SlateGray");
            listaColors.Add("SkyBlue");
            listaColors.Add("SeaGreen");
            listaColors.Add("SaddleBrown");
            listaColors.Add("RosyBrown");
            listaColors.Add("Black"); // ultimo
            foreach (string line in listaColors)
            {
                cbForeground.Items.Add(line);
                cbText.Items.Add(line);
            }
        }

        /// <summary>
        /// Returns the shared predefined WPF brush for a colour name, or null when the name has no
        /// case.
        /// </summary>
        public SolidColorBrush GetColors(string line)
        {
            SolidColorBrush ret = null;
            switch (line)
            {
                case "White": ret = Brushes.White; break;
                case "Red": ret = Brushes.Red; break;
                case "Green": ret = Brushes.Green; break;
                case "Blue": ret = Brushes.Blue; break;
                case "Yellow": ret = Brushes.Yellow; break;
                case "DarkRed": ret = Brushes.DarkRed; break;
                case "DarkGreen": ret = Brushes.DarkGreen; break;
                case "DarkBlue": ret = Brushes.DarkBlue; break;
                case "Transparent": ret = Brushes.Transparent; break;
                case "YellowGreen": ret = Brushes.YellowGreen; break;
                case "Tomato": ret = Brushes.Tomato; break;
                case "SteelBlue": ret = Brushes.SteelBlue; break;
                case "SlateGray": ret = Brushes.SlateGray; break;
                case "SkyBlue": ret = Brushes.SkyBlue; break;
                case "SeaGreen": ret = Brushes.SeaGreen; break;
                case "SaddleBrown": ret = Brushes.SaddleBrown; break;
                case "RosyBrown": ret = Brushes.RosyBrown; break;
                case "Black": ret = Brushes.Black; break;
            }
            return ret;
        }

        /// <summary>
        /// Clears lista first, so a missing file leaves it empty and returns 0. The count includes
        /// the empty line that stops reading, so it is one more than lista.Count when such a line
        /// exists. The reader detects the encoding from a byte order mark if present.
        /// </summary>
        public int GetListaRosario(string fileRosario)
        {
            lista.Clear();
            if (!File.Exists(fileRosario)) return 0;
            StreamReader reader = new StreamReader(fileRosario, true);
            int ret = 0;
            while (!reader.EndOfStream)
            {
                ret++;
                string line = reader.ReadLine();
                // Everything after the first empty line is ignored.
                if (line.Length == 0) break;
                lista.Add(line);
            }
            reader.Close();
            return ret;
        }

        private void btGo_Click(object sender, RoutedEventArgs e)
        {
            DateTime now = DateTime.Now;
            // Updates the layout so ActualWidth reflects the current window size; a width of 900
            // gives a font size of 30.
            this.UpdateLayout();
            tbDisplay.FontSize = (int)(this.ActualWidth / 30); // impostazione caretteri funzione del ridimensionamento della pagina
            // The slider value is truncated to an int and taken as the current position.
            index = (int)slPosition.Value;
            // Stepping stops at position Count, which shows the last line, lista[Count - 1].
            if (index < lista.Count)
            {
                // From position 1 this moves to 2 and shows lista[1], the second line.
                index++;
                tbDisplay.Text = lista[index-1];
                slPosition.Value = index;
            }
            // Gestione del fine mistero
            if (mistery == "" && tbDisplay.Text.Contains("1'")) // primo mistero
            {
                // Each branch requires the previous state, so markers must appear in order: a "2'"
                // seen before any "1'" is ignored, and at most one step is taken per click.
                mistery = "1° mistero.";
            }
            else if (mistery == "1° mistero." && tbDisplay.Text.Contains("2'")) // secondo mistero
            {
                mistery = "2° mistero.";
            }
            else if (mistery == "2° mistero." && tbDisplay.Text.Contains("3'")) // terzo mistero
            {
                mistery = "3° mistero.";
            }
            else if (mistery == "3° mistero." && tbDisplay.Text.Contains("4'")) // quarto mistero
            {
                mistery = "4° mistero.";
            }
            else if (mistery == "4° mistero." && tbDisplay.Text.Contains("5'")) // quinto mistero
            {
                mistery = "5° mistero.";
            }
            else if (mistery == "5° mistero." && tbDisplay.Text.Contains("Salve Regina")) // ultimo pezzo della Corona
            {
                // No branch starts from "Passo", so it stays until another prayer is chosen in
                // cbMisteri.
                mistery = "Passo";
            }
            if (mistery != "")
            {
                // The day name comes from DayOfWeek.ToString(), so it appears in English, unlike
                // the Italian name in the title.
                btGo.Content = mistery + " " + now.DayOfWeek.ToString();
            }
        }

        private void btBack_Click(object sender, RoutedEventArgs e)
        {
            // Reads the position from the slider and stops at 1; from 3 it moves to 2 and shows
            // lista[1]. The mystery progress is left unchanged.
            index = (int)slPosition.Value;
            if (index > 1)
            {
                index--;
                tbDisplay.Text = lista[index-1];
                slPosition.Value = index;
            }
        }

        private void cbMisteri_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (cbMisteri.SelectedIndex)
            {
                // Indexes follow the order in which the constructor added the combo items.
                case 0: fileRosario = m_dir + "Gloriosi.txt"; break;
                case 1: fileRosario = m_dir + "Gioiosi.txt"; break;
                case 2: fileRosario = m_dir + "Dolorosi.txt"; break;
                case 3: fileRosario = m_dir + "Luminosi.txt"; break;
                case 4: fileRosario = m_dir + "Coroncina.txt"; break;
                case 5: fileRosario = m_dir + "Mattina.txt"; break;
                case 6: fileRosario = m_dir + "Sera.txt"; break;
                default: break;
            }
            int ret = GetListaRosario(fileRosario);
            // Maximum is set before Value so the new range applies to the reset position.
            slPosition.Maximum = ret - 1;
            index = -1;
            // Clears progress and restores the button label so the marker chain starts again for
            // the new text.
            mistery = "";
            btGo.Content = "Avanti";
            slPosition.Value = 1;
        }

        private void cbText_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Works because the items of cbText were added in the same order as listaColors.
            SolidColorBrush c = GetColors(listaColors[cbText.SelectedIndex]);
            tbDisplay.Foreground = c;
        }

        private void cbForeground_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SolidColorBrush c = GetColors(listaColors[cbForeground.SelectedIndex]);
            // Fills the rectangle, while cbText sets the colour of the text itself.
            rectangle.Fill = c;
        }

        private void slPosition_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The value is truncated toward zero, so 3.7 becomes position 3.
            int ind = (int)slPosition.Value;
            // Clamps the position into 1..Count.
            if (ind < 1) ind = 1;
            if (ind > lista.Count) ind = lista.Count;
            // Reached when lista is empty, so no line is shown.
            if (ind < 1) return;
            tbDisplay.Text = lista[ind - 1];
        }
    }
}
