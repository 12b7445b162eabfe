/*
 * Process and environment helpers: design-time detection by process name, the entry assembly's
 * build version, the application directory, environment variable lookup, embedded bitmaps, opening
 * URLs through the shell, and readable exception text. FormatException,
 * FormatAggregateExceptionMessage and CollectError call each other to flatten nested aggregate
 * exceptions into one line per error.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Text;
using AggregateException = System.AggregateException;
using Exception = System.Exception;

namespace ALRATO.Utils;

public class SystemUtil
{
	public static bool IsInDesignMode
	{
		get
		{
			using (Process p = Process.GetCurrentProcess())
			{
				return p.ProcessName.IndexOf(".vshost", StringComparison.Ordinal) != -1;
			}
		}
	}
	
	public static System.Version GetAppVersion()
	{
		// The entry assembly must carry AssemblyBuildVersionAttribute; without it attr is null and
		// reading Version throws.
		var attr = ((Assembly) Assembly.GetEntryAssembly()).GetCustomAttribute<AssemblyBuildVersionAttribute>();
		return attr.Version;
	}

	public static bool Is64BitProcess()
	{
		return Environment.Is64BitProcess;
	}
	
	public static string GetAppDir()
	{
		return AppDomain.CurrentDomain.BaseDirectory;
	}

	public static string FormatException(System.Exception exception)
	{
		StringBuilder sb = new StringBuilder();
		
		if (exception is AggregateException aggregateException)
		{
			// CollectError always returns true, so Handle marks every inner exception as handled
			// and does not rethrow.
			aggregateException.Handle(e => CollectError(e, sb));
		}
		else
		{
			CollectError(exception, sb);
		}

		return sb.ToString().TrimEnd('\r', '\n');
	}

	public static string FormatAggregateExceptionMessage(AggregateException aggregateException)
	{
		StringBuilder sb = new StringBuilder();
		aggregateException.Handle(e => CollectError(e, sb));
		return sb.ToString().TrimEnd('\r', '\n');
	}

	/// <summary>
	/// Returns the first direct inner exception of type T, or null; exceptions nested in inner
	/// aggregates are not searched.
	/// </summary>
	public static T GetException<T>(AggregateException aggregateException) where T : Exception
	{
		T error = null;
		aggregateException.Handle(e =>
		{
			if (error == null)
			{
				if (e is T e2)
				{
					error = e2;
				}
			}

			return true;
		});

		return error;		
	}
	
	public static string GetUserEnvironmentVariableAsString(string variableName)
	{
		object tmp = Environment.GetEnvironmentVariables(EnvironmentVariableTarget.User)[variableName];
		return tmp as string;
	}
	
	public static string GetUserOrMachineEnvironmentVariableAsString(string variableName)
	{
		// A user-level value wins over a machine-level one; a missing variable gives null.
		object tmp = Environment.GetEnvironmentVariables(EnvironmentVariableTarget.User)[variableName];
		if (tmp is string) return (string)tmp;
		
		tmp = Environment.GetEnvironmentVariables(EnvironmentVariableTarget.Machine)[variableName];
		if (tmp is string) return (string)tmp;
		
		return null;
	}
	
	public static string GetMachineEnvironmentVariableAsString(string variableName)
	{
		object tmp = Environment.GetEnvironmentVariables(EnvironmentVariableTarget.Machine)[variableName];
		return tmp as string;
	}
	
	public static Bitmap GetBitmapFromResource(Assembly assembly, string resourceName)
	{
		return new Bitmap(assembly.GetManifestResourceStream(resourceName));
	}

	private static bool CollectError(Exception ex, StringBuilder sb)
	{
		if (ex is AggregateException aggregateException)
		{
			string errorMessage = FormatAggregateExceptionMessage(aggregateException);
			if (errorMessage != string.Empty) sb.AppendLine(errorMessage);					
		}
		else if (ex.InnerException != null && !ex.Message.StartsWith(ex.InnerException.Message))
		{
			sb.AppendLine(ex.Message + "\nInitial error: " + ex.InnerException.Message);					
		}
		else
		{
			sb.AppendLine(ex.Message);
		}
		return true;
	}
	
	public static void OpenUrl(string url)
	{
		Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
	}
}
