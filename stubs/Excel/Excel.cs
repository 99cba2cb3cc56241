// Stand-in for Excel's interop assembly (Microsoft.Office.Interop.Excel), which NuGet does not
// serve. It holds only the members that METEL and PFS2023 call and does their work on the real
// .xls and .xlsx files through NPOI: no Excel is started and no window is shown.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks();
        }

        /// <summary>
        /// Kept only: there is no window to show.
        /// </summary>
        public bool Visible { get; set; }

        public Workbooks Workbooks { get; private set; }

        /// <summary>
        /// Closes, without saving, every workbook still open.
        /// </summary>
        public void Quit()
        {
            Workbooks.ChiudiTutti();
        }
    }

    public class Workbooks
    {
        private readonly List<Workbook> aperti = new List<Workbook>();

        public Workbook Open(string path)
        {
            Workbook book = new Workbook(this, path);
            aperti.Add(book);
            return book;
        }

        internal void Togli(Workbook book)
        {
            aperti.Remove(book);
        }

        internal void ChiudiTutti()
        {
            foreach (Workbook book in aperti.ToArray())
            {
                book.Close();
            }
        }
    }

    public class Workbook
    {
        private readonly Workbooks workbooks;
        private readonly string path;
        private readonly IWorkbook workbook;

        internal Workbook(Workbooks workbooks, string path)
        {
            this.workbooks = workbooks;
            this.path = Path.GetFullPath(path);
            // The file is read whole and let go at once, so that Save can write it again.
            using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(this.path)))
            {
                workbook = WorkbookFactory.Create(stream);
            }
            Sheets = new Sheets(workbook);
        }

        public Sheets Sheets { get; private set; }

        /// <summary>
        /// Recalculates every formula in the workbook.
        /// </summary>
        public void RefreshAll()
        {
            workbook.GetCreationHelper().CreateFormulaEvaluator().EvaluateAll();
        }

        /// <summary>
        /// Writes the workbook back to the file it was opened from, in the same format.
        /// </summary>
        public void Save()
        {
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(stream);
            }
        }

        /// <summary>
        /// Changes not saved are lost.
        /// </summary>
        public void Close()
        {
            workbook.Close();
            workbooks.Togli(this);
        }
    }

    public class Sheets
    {
        private readonly IWorkbook workbook;

        internal Sheets(IWorkbook workbook)
        {
            this.workbook = workbook;
        }

        /// <summary>
        /// Sheets are numbered from 1, as in Excel.
        /// </summary>
        public Worksheet this[int index]
        {
            get { return new Worksheet(workbook.GetSheetAt(index - 1)); }
        }
    }

    public class Worksheet
    {
        internal readonly ISheet sheet;
        internal readonly DataFormatter formatter;
        internal readonly IFormulaEvaluator evaluator;

        internal Worksheet(ISheet sheet)
        {
            this.sheet = sheet;
            // Cells are shown in the culture of the user, as Excel shows them.
            formatter = new DataFormatter(CultureInfo.CurrentCulture);
            // Excel shows its built-in short date (m/d/yy) in the short date of the user.
            formatter.AddFormat("m/d/yy", new SimpleDateFormat(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern));
            evaluator = sheet.Workbook.GetCreationHelper().CreateFormulaEvaluator();
            Cells = new Range(this, 1, 1);
        }

        /// <summary>
        /// Every cell of the sheet: Cells[row, column], both from 1.
        /// </summary>
        public Range Cells { get; private set; }
    }

    public class Range
    {
        private readonly Worksheet foglio;
        private readonly int riga;
        private readonly int colonna;

        internal Range(Worksheet foglio, int riga, int colonna)
        {
            this.foglio = foglio;
            this.riga = riga;
            this.colonna = colonna;
        }

        /// <summary>
        /// The cell at row and column counted from 1 within this range.
        /// </summary>
        public Range this[int row, int column]
        {
            get { return new Range(foglio, riga + row - 1, colonna + column - 1); }
        }

        /// <summary>
        /// The cell as the sheet shows it, after its number or date format; "" when it is empty.
        /// </summary>
        public string Text
        {
            get
            {
                ICell cell = GetCell(false);
                if (cell == null)
                {
                    return string.Empty;
                }
                CellType tipo = cell.CellType == CellType.Formula ? foglio.evaluator.EvaluateFormulaCell(cell) : cell.CellType;
                if (tipo == CellType.Numeric && cell.CellStyle.DataFormat == 0)
                {
                    // General, as Excel shows it: DataFormatter would leave out the zero before the decimal separator.
                    return cell.NumericCellValue.ToString("0.##########", CultureInfo.CurrentCulture);
                }
                return foglio.formatter.FormatCellValue(cell, foglio.evaluator);
            }
        }

        /// <summary>
        /// Null or "" empties the cell; any other value is written as its text.
        /// </summary>
        public object Value
        {
            set
            {
                string testo = value == null ? string.Empty : value.ToString();
                if (testo.Length == 0)
                {
                    ICell vuota = GetCell(false);
                    if (vuota != null)
                    {
                        vuota.SetBlank();
                    }
                    return;
                }
                GetCell(true).SetCellValue(testo);
            }
        }

        private ICell GetCell(bool crea)
        {
            IRow row = foglio.sheet.GetRow(riga - 1);
            if (row == null)
            {
                if (!crea)
                {
                    return null;
                }
                row = foglio.sheet.CreateRow(riga - 1);
            }
            ICell cell = row.GetCell(colonna - 1);
            if (cell == null && crea)
            {
                cell = row.CreateCell(colonna - 1);
            }
            return cell;
        }
    }
}
