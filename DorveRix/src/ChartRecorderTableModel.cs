/*
 * Presents chart recorder file data as a table of rows and columns. Callers start columnList with
 * initColumnList, add column indices to it, convert indices to header labels and back, and read
 * cells through getValueAt. getRowCount reloads the normal readings from the file data's batches
 * into allData, and getValueAt reads from allData, so the row count must be fetched before any
 * cell is read. Alarm limits and start and stop times are passed straight through from the file
 * data.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace DorveRix
{
  public class ChartRecorderTableModel
  {
    /// <summary>
    /// Column indices picked by the caller, in the order added; null until initColumnList runs.
    /// </summary>
    ArrayList columnList;

    private const int DATE_AND_TIME_FIELD = 0;
    private const int TEMPERATURE_DEGC_FIELD = 1;
    private const int DATA_FIELD = 2; // this only return the data, but does not convert to Fahrenheit/Kelvin
    private const int TEMPERATURE_DEGF_FIELD = 3;
    private const int TEMPERATURE_DEGK_FIELD = 4;
    private const int DEW_POINT_DEGC_FIELD = 5;
    private const int DEW_POINT_DEGF_FIELD = 6;

    private ChartRecorderFileData ChartRecorderFileData;
    /// <summary>
    /// Rows that getValueAt reads; replaced on every getDataLength call and set to null when
    /// loading fails.
    /// </summary>
    private List<Constants.structData> allData = new List<Constants.structData>();
    /// <summary>
    /// Filter bounds are only stored here, through the two properties below.
    /// </summary>
    private DateTime filterMinDate;
    private DateTime filterMaxDate;

    public ChartRecorderTableModel(ChartRecorderFileData crFileData)
    {
      ChartRecorderFileData = crFileData;
    }

    public void initColumnList()
    {
      columnList = new ArrayList();
    }

    /// <summary>
    /// Adds the index only if it is one of the seven known columns (0 to 6) and ignores anything
    /// else. A repeated index is added again, so getColumnCount counts it twice. initColumnList
    /// must be called first.
    /// </summary>
    public void setColumnList(int column)
    {
      switch (column)
      {
        case DATE_AND_TIME_FIELD:
          columnList.Add(column);
          break;
        case TEMPERATURE_DEGC_FIELD:
          columnList.Add(column);
          break;
        case DATA_FIELD:
          columnList.Add(column);  // this only return the data, but does not convert to Fahrenheit/Kelvin
          break;
        case TEMPERATURE_DEGF_FIELD:
          columnList.Add(column);
          break;
        case TEMPERATURE_DEGK_FIELD:
          columnList.Add(column);
          break;
        case DEW_POINT_DEGC_FIELD:
          columnList.Add(column);
          break;
        case DEW_POINT_DEGF_FIELD:
          columnList.Add(column);
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// An unknown index gives an empty string; getColumnNumber maps these seven labels back to
    /// their indices.
    /// </summary>
    public string getColumnName(int column)
    {
      switch (column)
      {
        case DATE_AND_TIME_FIELD:
          return "Date And Time";
        case TEMPERATURE_DEGC_FIELD:
          return "Temperature (C)";
        case DATA_FIELD:
          return "Humidity (%RH)";
        case TEMPERATURE_DEGF_FIELD:
          return "Temperature (F)";
        case TEMPERATURE_DEGK_FIELD:
          return "Temperature (K)";
        case DEW_POINT_DEGC_FIELD:
          return "Dew Point (C)";
        case DEW_POINT_DEGF_FIELD:
          return "Dew Point (F)";
      }
      return "";
    }


    /// <summary>
    /// An unknown label returns 0, the same value as the date-and-time column.
    /// </summary>
    public int getColumnNumber(string column)
    {
      switch (column)
      {
        case "Date And Time":
          return DATE_AND_TIME_FIELD;
        case "Temperature (C)":
          return TEMPERATURE_DEGC_FIELD;
        case "Humidity (%RH)":
          return DATA_FIELD;
        case "Temperature (F)":
          return TEMPERATURE_DEGF_FIELD;
        case "Temperature (K)":
          return TEMPERATURE_DEGK_FIELD;
        case "Dew Point (C)":
          return DEW_POINT_DEGC_FIELD;
        case "Dew Point (F)":
          return DEW_POINT_DEGF_FIELD;
      }
      return 0;
    }


    /// <summary>
    /// Reads allData as the last getRowCount call loaded it; only columns 0 to 2 return values, and
    /// the rest give null.
    /// </summary>
    public object getValueAt(int row, int col)
    {
      switch (col)
      {
        case DATE_AND_TIME_FIELD:
          return allData[row].dateTime;

        case TEMPERATURE_DEGC_FIELD:
          // Formatting with F and parsing back rounds to the culture's default number of decimal
          // digits, so 23.456 becomes 23.46 where that default is two.
          return double.Parse(String.Format("{0:F}", allData[row].data));

        case DATA_FIELD:
          return allData[row].data;
      }
      return null;
    }

    public ArrayList getColmunList()
    {
      return columnList;
    }

    public int getColumnCount()
    {
      return columnList.Count;
    }

    /// <summary>
    /// Reloads from the file data on every call and keeps only the normal readings. Any failure,
    /// including having no batches, gives 0 rows.
    /// </summary>
    public int getDataLength()
    {
      try
      {
        List<List<Constants.structData>> data = ChartRecorderFileData.getBatchData();
          allData = data[1];   // only copy the normal readings
      }
      catch (Exception)
      {
        allData = null;     // There is no data.
        return 0;
      }
      return allData.Count;
    }

    public int getRowCount()
    {
      return getDataLength();
    }
   
    public double getAlarmTempHigh()
    {
      return ChartRecorderFileData.getAlarmTempHigh();
    }

    public double getAlarmTempLow()
    {
      return ChartRecorderFileData.getAlarmTempLow();
    }

    public long getStartDate()
    {
      return ChartRecorderFileData.getStartTime();  
    }

    public long getEndDate()
    {
      return ChartRecorderFileData.getStopTime();  
    }

    public DateTime filterMinDateTime
    {
      get { return filterMinDate; }
      set { filterMinDate = value; }
    }

    public DateTime filterMaxDateTime
    {
      get { return filterMaxDate; }
      set { filterMaxDate = value; }
    }


    /// <summary>
    /// Returns the first batch straight from the file data, not the normal readings at index 1, and
    /// leaves allData unchanged.
    /// </summary>
    public List<Constants.structData> getAllData()
    {
      List<List<Constants.structData>> data = ChartRecorderFileData.getBatchData();
      return data[0];
    }
  }

}
