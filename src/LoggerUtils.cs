/*
 * Static logging methods with Debug-style signatures; DisableLog turns off Unity's default logger,
 * which stops Debug output.
 */
using UnityEngine;

public class LoggerUtils : MonoBehaviour {

	public static void Log(object Obj)
	{
	}

	public static void LogError(object Obj)
	{
	}

	public static void LogErrorFormat(string format, params object[] args)
	{
	}

	public static void LogWarning(object Obj)
	{
	}

	public static void LogWarningFormat(string format, params object[] args)
	{
	}

	public static void LogFormat(string format, params object[] args)
	{
	}

	public static void DisableLog(){
		Debug.unityLogger.logEnabled = false;
	}
}
