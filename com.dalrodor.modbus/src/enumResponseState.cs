namespace com.dalrodor.modbus
{
	/// <summary>
	/// enum for States of the response that are received.
	/// </summary>
	public enum enumResponseState
	{
		/// <summary>
		/// Declaration order fixes the underlying values, with OPEN as 0. Reordering changes any
		/// stored or compared numbers.
		/// </summary>
		OPEN,
		READYTOSEND,
		FAILED,
		SUCCESSFULL,
		CLOSE
	}
}
