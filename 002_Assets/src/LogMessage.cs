/*
 * On its event, writes Message at Level through the LORVARELLib default logger, and skips the call when
 * that level is filtered out.
 */
using UnityEngine;
using com.beltelor.LORVARELLib.Logger;

public class LogMessage : Code.events.CodeEvent
{
	public Log.Level Level = Log.Level.INFO;
	public string Message = "";

	public override void onEvent()
	{
		if (Log.defaultLogger.willLog(Level))
		{
			Log.defaultLogger.log(Level, Message);
		}
	}
}
