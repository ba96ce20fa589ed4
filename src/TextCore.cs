using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Norvitia;

// TextCore
//
// Read text from text files that are organized by text ID.
//
// Format for text file:
// [ID_FOR_TEXT_ONE]
// This is text one.
// [ID_FOR_TEXT_TWO]
// This is text two.
//
public class TextCore {
	public const string NEWLINE = "\r\n";
	
	private Hashtable textList;

	/// <summary>
	/// The file name argument is ignored; the file is chosen by the current language under the text
	/// resources folder.
	/// </summary>
	public TextCore(string theFileName) {
		textList = new Hashtable ();
		ReadFile();
	}

	public void ReadFile() {
		string[] lines = null;
		string line = string.Empty;
		TextAsset textAsset = (TextAsset)Resources.Load ("text/" + Globals.sp.GetLanguageString());
		lines = textAsset.text.Split (new string[]{NEWLINE}, System.StringSplitOptions.None);
		
		// The loop stops before the last line, so a trailing empty line after the final entry is
		// never read as an ID.
		for (int i=0;i<lines.GetUpperBound(0);i++) {
			TextCoreItem tci = new TextCoreItem();
			line = lines[i];
			// The first line of each block must be a bracketed ID; the brackets are stripped and
			// the ID uppercased, so lookups ignore case.
			tci.ID = line.Substring(1, line.Length - 2).ToUpper();
			
			// Text lines are collected until the next line starting with "[" or the end of the
			// file, and joined with CRLF.
			i++;
			line = lines[i];
			while (!line.StartsWith("[")) {
				if (tci.text != string.Empty)
					tci.text += NEWLINE;
				tci.text += line;
				i++;
				if (i > lines.GetUpperBound(0)) {
					line = string.Empty;
					break;
				}
				line = lines[i];
			}
			// Step back so the next [ID] line is read by the loop rather than skipped.
			i--;
			
			// Strips trailing CR and LF characters so the last line of an entry carries no line
			// break.
			while (tci.text.EndsWith("\r") || tci.text.EndsWith("\n")) {
				tci.text = tci.text.Remove(tci.text.Length - 1);
			}
			
			// Hashtable.Add throws on a duplicate ID, so each ID may appear only once per language
			// file.
			textList.Add(tci.ID, tci);
		}
	}
	
	public string GetText(string ID) {
		TextCoreItem theItem = null;
		theItem = (TextCoreItem)textList[ID.ToUpper()];
		if (theItem != null) {
			// Curly braces in the file become square brackets, since a literal "[" at line start
			// would be read as an ID.
			return theItem.text.Replace("{","[").Replace("}","]");
		} else {
			return string.Empty;
		}
	}
}
