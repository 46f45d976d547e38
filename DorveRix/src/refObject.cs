namespace DorveRix
{
    /// <summary>
    /// Holds the program's shared objects: the main window, the controller, the connected device
    /// and its batch configuration. The controller, device and connection classes derive from it
    /// to reach them.
    /// </summary>
    public class refObject
    {
        public static ChartRecorderMain objChartRecorderMain;
        public static ChartRecorderDevice objChartRecorderDevice;
        public static BatchConfiguration objBatchConfiguration;
        public static DorveRix DorveRix;

        //Creates the controller for the main window and keeps it
        public static ChartRecorderMain ChartRecorderMain(DorveRix lmDisp)
        {
            objChartRecorderMain = new global::DorveRix.ChartRecorderMain(lmDisp);
            return objChartRecorderMain;
        }

        //Reads the connected recorder into a new device object and keeps it
        public static ChartRecorderDevice ChartRecorderDevice()
        {
            objChartRecorderDevice = new global::DorveRix.ChartRecorderDevice();
            return objChartRecorderDevice;
        }

        //Creates the batch configuration the device objects fill
        public static void setObject()
        {
            objBatchConfiguration = new BatchConfiguration();
        }
    }
}
