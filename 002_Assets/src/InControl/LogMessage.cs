namespace InControl;


/// <summary>
/// Defines the kind of message contained in a log message.
/// </summary>
public enum LogMessageType
{
	/// <summary>
	/// Informational message.
	/// </summary>
	Info,

	/// <summary>
	/// Warning message.
	/// </summary>
	Warning,

	/// <summary>
	/// Error message.
	/// </summary>
	Error
}


/// <summary>
/// Defines a log message emitted by InControl.
/// </summary>
public struct LogMessage
{
	/// <summary>
	/// The message text.
	/// </summary>
	public string text;

	/// <summary>
	/// The message type.
	/// </summary>
	public LogMessageType type;
}
