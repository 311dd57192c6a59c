/*
 * Appends timestamped lines to up to three text files, one folder above the application data path,
 * kept for logs, warnings and errors. The first call to any Log method creates the instance, whose
 * constructor fixes the three file names from the current time, so every line of a run goes to the
 * same files. Each level also writes to the files of the lower levels: warnings go to the log and
 * warning files, and errors go to all three.
 */
using UnityEngine;
using System;
using System.IO;

public class MyDebug
{
	public static		string	m_pathLog	;
	public static		string	m_pathWar	;
	public static 		string	m_pathErr	;
	private static MyDebug m_this;
	
	public MyDebug()
	{
		DateTime	time	= DateTime.Now;
		// The file names end with the year, then month, day, hour, minute and second, each as two
		// digits.
		m_pathLog			= Application.dataPath+"/../LOGFILE_"+time.Year+time.Month.ToString("00")+time.Day.ToString("00")+time.Hour.ToString("00")+time.Minute.ToString("00")+time.Second.ToString("00")+".txt";
		m_pathWar			= Application.dataPath+"/../WARFILE_"+time.Year+time.Month.ToString("00")+time.Day.ToString("00")+time.Hour.ToString("00")+time.Minute.ToString("00")+time.Second.ToString("00")+".txt";
		m_pathErr			= Application.dataPath+"/../ERRFILE_"+time.Year+time.Month.ToString("00")+time.Day.ToString("00")+time.Hour.ToString("00")+time.Minute.ToString("00")+time.Second.ToString("00")+".txt";
	}
	
	static string getAddInfo()
	{
		DateTime	time	= DateTime.Now;
		return time.Hour.ToString("00")+":"+time.Minute.ToString("00")+":"+time.Second.ToString("00")+" : ";
	}
	
	public static void Log(object _obj)
	{
		addLine(0, "" + _obj, 1);
	}
	
	//------------------------------------------------------------------------------------------
	public static void LogWarning(object _obj)
	{
		addLine(1, "" + _obj, 2);
	}

	//------------------------------------------------------------------------------------------
	public static void LogError(object _obj)
	{
		addLine(2, "" + _obj, 3);
	}
	//------------------------------------------------------------------------------------------
	static void addLine(int _level, string _str, int _type=1)
	{
		if (m_this == null)
			m_this = new MyDebug();
			
		string[] g_sName = {"[LOG]","[WAR]","[ERR]"};

		// _level picks the tag and _type decides how many files get the line: 1 writes the log
		// file only, 2 adds the warning file and 3 adds the error file.
		string str = g_sName[_level]+getAddInfo()+_str;
		if (_type > 0)
			writeLine(m_pathLog, str);
		
		if (_type > 1)
			writeLine(m_pathWar, str);

		if (_type > 2)
			writeLine(m_pathErr, str);
	}
	//------------------------------------------------------------------------------------------
	static void writeLine(string _path, string _line)
	{
		// The file is opened, written and closed for every line, so each line is flushed before
		// the call returns.
		StreamWriter sw;
	    if (!File.Exists(_path))
	        sw = File.CreateText(_path);
	    else
	        sw = File.AppendText(_path);
	        
		sw.WriteLine(_line);
		sw.Close();
	}
	//------------------------------------------------------------------------------------------
}
