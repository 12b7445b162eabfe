/*
 * Lists installed font family names, copied into an array before the collection is disposed, and
 * offers a fixed fallback list ending with the system default font.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;

namespace ALRATO.Utils;

public static class FontUtil
{
	public static IEnumerable<string> GetFontNames()
	{
		using InstalledFontCollection ifc = new InstalledFontCollection();
		return ifc.Families.Select(f => f.Name).ToArray();
	}
	
	public static readonly string[] DefualtFonts =
	[
		"Tahoma",
		"serif",
		"monospace",
		"Arial",
		"Helvetica",
		"Times New Roman",
		"Courier New",
		SystemFonts.DefaultFont.Name
	];
}
