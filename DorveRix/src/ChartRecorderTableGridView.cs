/*
 * Computes summary statistics over the rows of a chart recorder table model and writes a set of
 * tables to a CSV file. setChartRecorderTableModel must be called before any statistic, since each
 * one reads the model and getMinimum and getMaximum start from the stored end date. The statistics
 * use only rows whose column 0 time lies within the model's filterMinDateTime to filterMaxDateTime
 * range, with both ends included. getMinimum and getMaximum also store the time of the value they
 * found in minDateTime, which minmaxDateTime returns, so read it right after the call it belongs
 * to.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;


using DorveRix;

namespace DorveRix
{
	public class ChartRecorderTableGridView
	{
		ChartRecorderTableModel ChartRecorderTableModel;
		/// <summary>
		/// End date read from the model. It is the time reported when no row qualifies.
		/// </summary>
		long stopDateTime;
		/// <summary>
		/// Ticks of the last minimum or maximum found. getMinimum and getMaximum share this field.
		/// </summary>
		long minDateTime;


		public ChartRecorderTableGridView()
		{
		}

		/// <summary>
		/// The end date is read once here, not on each statistic call.
		/// </summary>
		public void setChartRecorderTableModel(ChartRecorderTableModel lmTableMode)
		{
			this.ChartRecorderTableModel = lmTableMode;

			stopDateTime = ChartRecorderTableModel.getEndDate();
		}

		/// <summary>
		/// Writes each table as a titled section. The batch table has no header row; the others
		/// start with their column names. Fields are written with ToString and are not quoted, so a
		/// value containing a comma spans two columns. Only IOException is caught; the file is
		/// closed whatever happens.
		/// </summary>
		public void exportToCSV(DataTable batchTable, DataTable normalDataTable, DataTable doorDataTable, DataTable alarmDataTable, DataTable supplyDataTable, DataTable minmaxTable, double activationEnergy, string csvFileName)
		{
			StreamWriter sw = null;
			try
			{
				sw = new StreamWriter(csvFileName, false);

				sw.Write("Batch Info :");  sw.Write(sw.NewLine);
				int col = batchTable.Columns.Count;
				foreach (DataRow dr in batchTable.Rows)
				{
					for (int j = 0; j < col; j++)
					{
						if (!Convert.IsDBNull(dr[j]))
						{
							sw.Write(dr[j].ToString());
						}
						if (j < col - 1)
						{
							sw.Write(",");
						}
					}
					sw.Write(sw.NewLine);
				}

				sw.Write(sw.NewLine);
				sw.Write("Normal Data :"); sw.Write(sw.NewLine);
				// Header cells are the DataColumn's ToString, which is its name for a column that
				// has no expression.
				col = normalDataTable.Columns.Count;
				for (int j = 0; j < col; j++)
				{
					sw.Write(normalDataTable.Columns[j]);
					if (j < col - 1)
					{
						sw.Write(",");
					}
				}
				sw.Write(sw.NewLine);

				foreach (DataRow dr in normalDataTable.Rows)
				{
					for (int j = 0; j < col; j++)
					{
						if (!Convert.IsDBNull(dr[j]))
						{
							sw.Write(dr[j].ToString());
						}
						if (j < col - 1)
						{
							sw.Write(",");
						}
					}
					sw.Write(sw.NewLine);
				}
				sw.WriteLine();
				sw.Write("Door Activity Data :");  sw.Write(sw.NewLine);
				col = doorDataTable.Columns.Count;
				for (int j = 0; j < col; j++)
				{
					sw.Write(doorDataTable.Columns[j]);
					if (j < col - 1)
					{
						sw.Write(",");
					}
				}
				sw.Write(sw.NewLine);

				foreach (DataRow dr in doorDataTable.Rows)
				{
					for (int j = 0; j < col; j++)
					{
						if (!Convert.IsDBNull(dr[j]))
						{
							sw.Write(dr[j].ToString());
						}
						if (j < col - 1)
						{
							sw.Write(",");
						}
					}
					sw.Write(sw.NewLine);
				}

				sw.WriteLine();
				sw.Write("Alarm Data :"); sw.Write(sw.NewLine);
				col = alarmDataTable.Columns.Count;
				for (int j = 0; j < col; j++)
				{
					sw.Write(alarmDataTable.Columns[j]);
					if (j < col - 1)
					{
						sw.Write(",");
					}
				}
				sw.Write(sw.NewLine);
				foreach (DataRow dr in alarmDataTable.Rows)
				{
					for (int j = 0; j < col; j++)
					{
						if (!Convert.IsDBNull(dr[j]))
						{
							sw.Write(dr[j].ToString());
						}
						if (j < col - 1)
						{
							sw.Write(",");
						}
					}
					sw.Write(sw.NewLine);
				}
				sw.WriteLine();
				sw.Write("Supply Data :");  sw.Write(sw.NewLine);
				col = supplyDataTable.Columns.Count;
				for (int j = 0; j < col; j++)
				{
					sw.Write(supplyDataTable.Columns[j]);
					if (j < col - 1)
					{
						sw.Write(",");
					}
				}
				sw.Write(sw.NewLine);
				foreach (DataRow dr in supplyDataTable.Rows)
				{
					for (int j = 0; j < col; j++)
					{
						if (!Convert.IsDBNull(dr[j]))
						{
							sw.Write(dr[j].ToString());
						}
						if (j < col - 1)
						{
							sw.Write(",");
						}
					}
					sw.Write(sw.NewLine);
				}
				sw.WriteLine();

				// The min-max section has no title and no header row.
				col = minmaxTable.Columns.Count;
				sw.Write(sw.NewLine);
				int i1 = 0;
				foreach (DataRow dr in minmaxTable.Rows)
				{
					i1++;
					// An ActivationEnergy line, after a blank line, goes in just before the sixth
					// row. With five rows or fewer it never appears.
					if (i1 == 6)
					{
						sw.WriteLine();
						sw.Write("ActivationEnergy"); sw.Write(",");
						sw.Write(activationEnergy);
						sw.Write(sw.NewLine);
					}
					for (int j = 0; j < col; j++)
					{
						if (!Convert.IsDBNull(dr[j]))
						{
							sw.Write(dr[j].ToString());
						}
						if (j < col - 1)
						{
							sw.Write(",");
						}
					}
					sw.Write(sw.NewLine);
				}

				// Closed before the message so the file is complete when it is reported. The
				// finally closes it again, which does nothing to a closed writer.
				sw.Close();
				MyMessageBox.ShowBox(csvFileName + " \n.CSV File Created.", "CSV Report", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Information);

			}
			catch (IOException ie)
			{
				AuditTrail.IxveLixLog.WriteMsg(ie.Message);
				MyMessageBox.ShowBox("Error: Could not generate CSV report.", "Error", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Error);
			}
			finally
			{
				if (sw != null)
					sw.Close();
			}
		}

		/// <summary>
		/// Mean kinetic temperature of the filtered, non-NaN Celsius values in the given column:
		/// (ΔH / R) / -ln(mean of exp(-ΔH / (R T))), with T in kelvin. R here is 8.3144 / 1000, so
		/// activationEnergy is taken in kJ per mole. With a single reading of 25, the exponent and
		/// the log cancel and the result is 25.00. If no row qualifies, count is 0 and the average
		/// is NaN.
		/// </summary>
		public double calculateMKT(double activationEnergy, int column)
		{
			//T1/2= Temperature at which half of the reaction has occurred (kelvin)
			//T= Temperature at observation at a specific time (kelvin)
			//ΔH= Heat of activation of the energy of degradation (joules/mole/K)
			//R= Regnault's constant (8.3144kg-cm/degree/mole )

			double deltaH = activationEnergy;
			double R = 0.0083144;
			int totalRows = ChartRecorderTableModel.getRowCount();
			int count = 0;
			double upper = -deltaH / R;
			double lower = 0;

			DateTime tempDT;

			AuditTrail.IxveLixLog.WriteMsg("totalRows in LMTPanel:: " + totalRows);
			for (int row = 0; row < totalRows; row++)
			{
				tempDT = (DateTime)ChartRecorderTableModel.getValueAt(row, 0);
				if (tempDT.Ticks < ChartRecorderTableModel.filterMinDateTime.Ticks ||
					tempDT.Ticks > ChartRecorderTableModel.filterMaxDateTime.Ticks)
				{
					continue;
				}
				Double temprature = (Double)ChartRecorderTableModel.getValueAt(row, column);
				if (Double.IsNaN(temprature))
					continue;
				temprature = temprature + 273.15;
				Double denominator = temprature * R;
				Double numerator = -deltaH;
				Double exponent = numerator / denominator;
				Double meanKineticTemparature = Math.Exp(exponent);
				lower = lower + meanKineticTemparature;
				count++;
			}
			Double avg = lower / count;
			Double factor = Math.Log(avg);
			Double result = upper / factor;
			result = result - 273.15;
			// Rounds to two decimals by formatting and parsing back in the current culture.
			result = double.Parse(string.Format("{0:0.00}", result));
			return result;
		}

		/// <summary>
		/// Returns 0 for an empty model. Returns NaN when rows exist but none in range holds a
		/// number, because a NaN value never replaces the minimum: every comparison with NaN is
		/// false. Each cell must hold a double for the cast.
		/// </summary>
		public double getMinimum(int column)
		{
			if (ChartRecorderTableModel.getRowCount() == 0)
			{
				return 0;
			}
			double minimum = double.MaxValue;
			// Reset to the end date so minmaxDateTime reports that time when nothing qualifies.
			minDateTime = stopDateTime;
			for (int c = 0; c < ChartRecorderTableModel.getRowCount(); c++)
			{
				DateTime tempDT = (DateTime)ChartRecorderTableModel.getValueAt(c, 0);
				if (tempDT.Ticks >= ChartRecorderTableModel.filterMinDateTime.Ticks &&
					tempDT.Ticks <= ChartRecorderTableModel.filterMaxDateTime.Ticks)
				{
					double temp = (double)ChartRecorderTableModel.getValueAt(c, column);
					if (temp < minimum)
					{
						minimum = temp;
						DateTime d1 = tempDT;
						minDateTime = d1.Ticks;
					}
				}
			}
			if (minimum == double.MaxValue)
				return double.NaN;
			return minimum;
		}
		/// <summary>
		/// Works like getMinimum but keeps the largest value. It stores that value's time in the
		/// same minDateTime field, replacing the time from any earlier getMinimum call.
		/// </summary>
		public double getMaximum(int column)
		{
			if (ChartRecorderTableModel.getRowCount() == 0)
			{
				return 0;
			}
			double maximum = double.MinValue;
			minDateTime = stopDateTime;
			for (int c = 0; c < ChartRecorderTableModel.getRowCount(); c++)
			{
				DateTime tempDT = (DateTime)ChartRecorderTableModel.getValueAt(c, 0);
				if (tempDT.Ticks >= ChartRecorderTableModel.filterMinDateTime.Ticks &&
					tempDT.Ticks <= ChartRecorderTableModel.filterMaxDateTime.Ticks)
				{
					double temp = (double)ChartRecorderTableModel.getValueAt(c, column);
					if (temp > maximum)
					{
						maximum = temp;
						DateTime d1 = tempDT;
						minDateTime = d1.Ticks;
					}
				}
			}
			if (maximum == double.MinValue)
				return double.NaN;
			return maximum;
		}
		/// <summary>
		/// Mean of the non-NaN values in range, or 0 for an empty model. If rows exist but none
		/// counts, 0 / 0 gives NaN. The "F" format rounds the result to the current culture's
		/// default number of decimals.
		/// </summary>
		public double getAverage(int column)
		{
			int count = 0;
			if (ChartRecorderTableModel.getRowCount() == 0)
			{
				return 0;
			}
			double average = 0.0;
			{
				for (int c = 0; c < ChartRecorderTableModel.getRowCount(); c++)
				{
					DateTime tempDT = (DateTime)ChartRecorderTableModel.getValueAt(c, 0);
					if (tempDT.Ticks >= ChartRecorderTableModel.filterMinDateTime.Ticks &&
						tempDT.Ticks <= ChartRecorderTableModel.filterMaxDateTime.Ticks)
					{
						Double temp = (double)ChartRecorderTableModel.getValueAt(c, column);
						if (Double.IsNaN(temp))
							continue;
						average = average + temp;
						count++;
					}
				}
				average /= count;
				return double.Parse(string.Format("{0:F}", average));
			}
		}
		/// <summary>
		/// Turns the ticks stored by the last getMinimum or getMaximum call back into a DateTime.
		/// </summary>
		public DateTime minmaxDateTime()
		{
			return new DateTime(minDateTime);
		}
	}
}
