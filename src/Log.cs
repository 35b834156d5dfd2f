using System;
using System.Collections;
using System.Diagnostics;
using System.IO;

using UnityEngine;

/// <summary>
/// A singleton class to log errors and warnings and send them to a server for analysis.
/// Call StartNewLog before each game, then call SendLastLog in case of crash.
/// To allow custom logs, use "Debug.LogError("[LOG_DATA] Hello World")".
/// </summary>
public class Log : MonoBehaviour
{
    public delegate void SendLogStatusDelegate(bool results);

	/// <summary>
	/// Log should be active only on debug. This determines whether Log feature is enabled at all.
	/// </summary>
    public static readonly bool IsLogEnabled = false;
    public const string TagMultiplayer = "[Multiplayer] ";
    public const string TagSocialGaming = "[SocialGaming] ";


    private static readonly string CurrentLogFileName = "log_current";
    private static readonly string LastLogFileName = "log_last";
	private static readonly string SendUrl = "http://logs.example/cr/send_log.php";

    // Singleton.
    private static Log m_instance = null;

    private static string CurrentLogPath
    {
        get { return Path.Combine(Application.persistentDataPath, CurrentLogFileName); }
    }

    private static string LastLogPath
    {
        get { return Path.Combine(Application.persistentDataPath, LastLogFileName); }
    }

    private bool m_isSending = false;
    private bool m_isCurrentLogFileOpen = false;
    private StreamWriter m_currentLogFile = null;

    public bool IsSending
    {
        get { return m_isSending; }
    }

    public static Log Instance()
    {
        // On first use, create a new instance.
        if (m_instance == null)
        {
            GameObject log = new GameObject("Log", typeof(Log));
            m_instance = log.GetComponent<Log>();
            DontDestroyOnLoad(log);

			if (IsLogEnabled)
			{
                Application.RegisterLogCallback(m_instance.LogCallback);
			}
        }

        return m_instance;
    }

    public void StartNewLog()
    {
		if (!IsLogEnabled)
			return;
		
        //Delete former backup log
        if (File.Exists(LastLogPath))
            File.Delete(LastLogPath);

        CloseCurrentLogFile();

        // Backup the current log file.
        if (File.Exists(CurrentLogPath))
            File.Move(CurrentLogPath, LastLogPath);

        m_currentLogFile = new StreamWriter(CurrentLogPath);
        m_isCurrentLogFileOpen = true;
    }

    public void SendLastLog(SendLogStatusDelegate callback)
    {
		if (!IsLogEnabled)
		{
			if (callback != null) callback(false);
			return;
		}
        if (IsSending || !File.Exists(LastLogPath))
        {
            if (callback != null) callback(false);
            return;
        }
        byte[] data = File.ReadAllBytes(LastLogPath);
        if (data == null)
        {
            if (callback != null) callback(false);
            return;
        }

        StartCoroutine(SendLogCoroutine(data, callback));
    }

    private void CloseCurrentLogFile()
    {
        if (!m_isCurrentLogFileOpen || m_currentLogFile == null)
            return;

        m_currentLogFile.Close();
        m_currentLogFile = null;
        m_isCurrentLogFileOpen = false;
    }

    private void LogCallback(string condition, string stackTrace, LogType logType)
    {
        if (!m_isCurrentLogFileOpen || m_currentLogFile == null)
            return;

        string logString = string.Format("[{0}] {1} {2}", logType.ToString(), condition,
            (logType == LogType.Exception ? "\n" + stackTrace : string.Empty));
        m_currentLogFile.WriteLine(logString);
        m_currentLogFile.Flush();
    }

    private IEnumerator SendLogCoroutine(byte[] logData, SendLogStatusDelegate callback)
    {
        m_isSending = true;

        WWW www = new WWW(SendUrl, logData);

        yield return www;

        m_isSending = false;

        if (callback != null)
            callback(string.IsNullOrEmpty(www.error));
    }
}
