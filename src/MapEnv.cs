/*
 * Static helpers for a map control hosted in a web page or designer: they detect design time,
 * derive the project's URL folder from the designer's document URL, load embedded client script
 * text, and register a script with a page. The script can come from a file on disk or from an
 * embedded web resource.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.Design;
using System.ComponentModel.Design;

internal class MapEnv
{
	/// <summary>
	/// Returned by ProjectDir; SetProjectDir stores string.Empty here whenever it is given a
	/// non-null site.
	/// </summary>
	private static string g_projectDir = string.Empty;

	internal static int Version
	{
		get
		{
			return 46;
}
	}
	internal static void SetProjectDir(ISite site)
	{
		if(site != null)
			g_projectDir = string.Empty;
	}

	internal static string ProjectDir
	{
		get
		{
			return g_projectDir;
		}
	}

	internal static string GetProjectUrl(IServiceProvider serviceProvider)
	{
		if(serviceProvider == null) return string.Empty;
	
		IWebFormsDocumentService dsvc = serviceProvider.GetService(typeof(IWebFormsDocumentService)) as IWebFormsDocumentService;
		if(dsvc != null)
		{
			string appUrl = (new Uri(dsvc.DocumentUrl)).AbsolutePath;
			int pathEnd = appUrl.LastIndexOf("/");
			return appUrl.Substring(0, pathEnd);
		}

		return string.Empty;
	}

	/// <summary>
	/// Same derivation as the IServiceProvider overload, with the service taken from the site
	/// instead.
	/// </summary>
	internal static string GetProjectUrl(ISite site)
	{
		if(site == null)
		{
			return string.Empty;
		}
	
		IWebFormsDocumentService dsvc = site.GetService(typeof(IWebFormsDocumentService)) as IWebFormsDocumentService;
		if(dsvc != null)
		{
			string appUrl = (new Uri(dsvc.DocumentUrl)).AbsolutePath;
			int pathEnd = appUrl.LastIndexOf("/");
			return appUrl.Substring(0, pathEnd);
		}

		return string.Empty;
	}


	internal static bool DesignMode  
	{
		get
		{
			/*DesignMode is documented to provide an the current mode of the control.
			* However, it is unreliable in certain situations.  If LicenseUsageMode.Designtime
			* is true, we'll consider the control 
			in design mode. */
			return LicenseManager.UsageMode == LicenseUsageMode.Designtime; 
		}
	}

	internal static void Trace(string str)
	{ 
	}

	internal static void MsgBox(string message)
	{
	}

	/// <summary>
	/// Reads a manifest resource of this assembly as text. Any exception is swallowed and null is
	/// returned, including the one StreamReader throws when the resource name is unknown and the
	/// stream is null.
	/// </summary>
	internal static string GetMapClientScript(string resourceName)
	{
		StreamReader reader = null;
		string script = null;
		try
		{
			reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName));
			script = reader.ReadToEnd();

		}
		catch
		{ 
		}
		finally
		{ 
			// Runs on both paths so the resource stream is released even when reading fails.
			if(reader != null) { reader.Close(); }
		}
		return script;
	}

	internal static void RegisterClientScript(System.Web.UI.Page page, string scriptFileName, Type objtype)
	{
		// A file found at the page-mapped path wins and is referenced directly by its name as the
		// src, keyed by that name. Otherwise the include points at the web resource embedded in
		// objtype's assembly.
		if(File.Exists(page.MapPath(scriptFileName)))
		{
			//Render an HTML script block to include this script file
			page.RegisterClientScriptBlock(scriptFileName, string.Format("<script type=\"text/javascript\" src=\"{0}\"></script>", scriptFileName));
		}
		else
		{
			page.ClientScript.RegisterClientScriptInclude(objtype, scriptFileName, page.ClientScript.GetWebResourceUrl(objtype, scriptFileName));
		}
	}

	internal static string Format(string fmt, string s1, string s2, string s3, string s4, string s5)
	{
		return string.Format(fmt, s1, s2, s3, s4, s5);
	}

	/// <summary>
	/// The fifth argument is empty, so a {4} placeholder in fmt renders as nothing.
	/// </summary>
	internal static string Format(string fmt, string s1, string s2, string s3, string s4)
	{
		return MapEnv.Format(fmt, s1, s2, s3, s4, string.Empty);
	}
}
