/*
 * Writes an audit trail table to a file in one of two forms. It can produce comma-separated text
 * from an AuditTrailTableModel, or an A4 PDF table built with iTextSharp from an
 * AuditTrailDataTable's DataTable. Both methods are static and end by showing the file name in a
 * message box. The PDF takes heading names from the table model but cell values from the
 * DataTable, so the two must list the same columns in the same order.
 */
using System;
using System.IO;
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace AuditTrail
{
    class TableReport
    {
        public TableReport()
        {

        }

        /// <summary>
        /// Each line break is written before its row rather than after it, so the file has no
        /// trailing newline. With printHeading false and at least one row, the file starts with an
        /// empty line. Example: columns A and B with one row (1, "x,y") give A,B followed by a line
        /// reading 1,"x,y".
        /// </summary>
        public static void exportToCSV(AuditTrailTableModel auditTrailTableModel, String fileName, Boolean printHeading)
        {
            int columnCount = auditTrailTableModel.getColumnCount();
            int rowCount = auditTrailTableModel.getRowCount();
            // Passing false for append overwrites any existing file.
            StreamWriter bw = new StreamWriter(fileName, false);
            if (printHeading)
            {
                for (int index = 0; index < columnCount; index++)
                {
                    bw.Write(auditTrailTableModel.getColumnName(index));
                    if (index == columnCount - 1)
                        break;
                    bw.Write(",");
                }
            }
            for (int index = 0; index < rowCount; index++)
            {
                bw.Write(bw.NewLine);
                // The first field has no comma before it; every later field in the row is preceded
                // by one.
                bw.Write(csvField(auditTrailTableModel.getValueAt(index, 0)));
                for (int i = 1; i < columnCount; i++)
                {
                    bw.Write(",");
                    bw.Write(csvField(auditTrailTableModel.getValueAt(index, i)));
                }
            }
            bw.Flush();
            bw.Close();

            MessageBox.Show("Exported to " + fileName, "Report", MessageBoxButtons.OK);
        }

        // A value holding a comma, quote or line break is quoted, its quotes doubled.
        private static String csvField(Object value)
        {
            // Convert.ToString returns an empty string for null, so a null cell becomes an empty
            // field.
            String text = Convert.ToString(value);
            if (text.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0)
                text = "\"" + text.Replace("\"", "\"\"") + "\"";
            return text;
        }

        /// <summary>
        /// Opens the PDF, adds a header row from the model's column names and one cell per
        /// DataTable value, then closes the document, which completes the file.
        /// </summary>
        public static  void exportToPDF(AuditTrailDataTable auditTrailDataTable, AuditTrailTableModel auditTrailTableModel, String pdfFileName)
        {
            Document pdfDoc = new Document(PageSize.A4);
            System.Data.DataTable dataTable = auditTrailDataTable.getDataTable();
            
            try
            {
                // The writer is attached before Open so that the document's content goes into the
                // file stream.
                PdfWriter.GetInstance(pdfDoc, new FileStream(pdfFileName, System.IO.FileMode.Create));
                pdfDoc.Open();
            }
            catch (System.IO.IOException ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }

            Table pdfTable = null;
            Cell pdfCellHeading = null;

            try
            {
                 // Cells are added left to right, row by row, so after the headings each run of
                 // Columns.Count cells forms one data row.
                 pdfTable = new Table(dataTable.Columns.Count, dataTable.Rows.Count);
                 pdfTable.Padding = 3;  //Padding of each Cell
                 pdfTable.Width = 100;  //Width of Table i.e. 100%
            }
            catch(Exception ex)
            { 
                Console.WriteLine(ex.Message); 
                throw;
            }

            int Index;
            for (Index = 0; Index < dataTable.Columns.Count; Index++)
            {
                //Format and Add data to the cell
                pdfCellHeading = new Cell(auditTrailTableModel.getColumnName(Index));
                //Accepts boolean value to represent cell as header
                pdfCellHeading.Header = true;
                pdfCellHeading.BackgroundColor = BaseColor.Pink;
                pdfCellHeading.Border = Rectangle.TOP_BORDER | Rectangle.LEFT_BORDER;
                pdfCellHeading.SetHorizontalAlignment("CENTER");
                pdfCellHeading.SetVerticalAlignment("CENTER");
                pdfTable.AddCell(pdfCellHeading);
            }
            // Marks the cells added so far as the table's header rows.
            pdfTable.EndHeaders();


            int i, j;
            Object value;

            for (i = 0; i < dataTable.Rows.Count; i++)
            {
                for (j = 0; j < dataTable.Columns.Count; j++)
                {
                    value = dataTable.Rows[i][j];
                    // Appending an empty string turns null or DBNull into text without throwing.
                    pdfCellHeading = new Cell(value+"");
                    pdfCellHeading.SetHorizontalAlignment("CENTER");
                    pdfTable.AddCell(pdfCellHeading);
                }
            }

            try
            {
                pdfDoc.Add(pdfTable);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }

            // The two phrases go before and after the page number, giving a footer like "  Page 3
            // of ".
            Phrase pLeft = new Phrase("  Page ", FontFactory.GetFont("Helvetica", 8, Font.NORMAL));
            Phrase pRight = new Phrase(" of ", FontFactory.GetFont("Helvetica", 8, Font.NORMAL));
            
            HeaderFooter hfFooter = new HeaderFooter(pLeft, pRight);
            hfFooter.SetAlignment("");
            pdfDoc.Footer = hfFooter;


            pdfDoc.Close();

            MessageBox.Show("Exported to \n" + pdfFileName, "Export To PDF", MessageBoxButtons.OK);
        }

    }
}
