using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace artbook_fna
{
	/// <summary>
	/// For reading in raw data, createing ListEntry arrays
	/// </summary>
	public class EntryParser
	{
		const int DESCRIPTION_LINEWIDTH = 380;
		public bool doWordWrap = true;
		
		// constructor
		public EntryParser()
		{
		}
		
		/// <summary>
		/// provide a path to a file
		/// </summary>
		public ListEntry[] GenerateEntries(string filename)
		{
			//create a list
			List<ListEntry> returnList = new List<ListEntry>();
			
			//read in the file
			string body = Helpers.GetFileContents(filename);
			
			//find {} (each entry type) chunks within main file
			//process them as single entry types and push these into array
			
			int currentPosition = 0;
			bool parsing = true;
			while(parsing)
			{
				// Each entry is the text between a '{' and the next '}' after it. Nested braces are
				// not supported, and text outside braces is ignored.
				int startBrace = body.IndexOf('{', currentPosition);
				if(startBrace<0)
				{
					return returnList.ToArray();
				}
				int endbrace = body.IndexOf('}', startBrace);
				if(endbrace<0)
				{
					return returnList.ToArray();
				}
				string rawChunk = body.Substring(startBrace, endbrace - startBrace);
				// Removes the leading '{'; Substring already stops before the '}'.
				rawChunk = rawChunk.Remove(0,1);
				string[] rawLines = rawChunk.Split(new string[] {"\r\n", "\n"},StringSplitOptions.RemoveEmptyEntries);
				ListEntry newEntry = ParseChunk(rawLines);
				if(newEntry!= null)
				{
					//add into the list
					returnList.Add(newEntry);
				}
				//set up for the next loop
				currentPosition = endbrace+1;
				
			}
			return returnList.ToArray();
		}
		
		/// <summary>
		/// Chunks of code at a time(the methods below are helpers for this)
		/// </summary>
		private ListEntry ParseChunk(string[] rawLines)
		{
			string passedTitle			= string.Empty;
			string passedMPath			= string.Empty;
			string passedDescription	= string.Empty;
			// Entries without a camdist line use the global default; a value that is not an
			// integer makes int.Parse throw.
			int	   passedCamDist		= Globals.MODELVIEWER_MODEL_DISTANCE;
			
			for (int i = 0;i < rawLines.Length;i++)
			{
				rawLines[i] = rawLines[i].Trim();
				// Matching is by prefix, so a key such as "titleX" also counts as title. A later
				// line with the same key overwrites an earlier one.
				if(rawLines[i].StartsWith("title"))
				{
					passedTitle = GetValue(rawLines[i]);
				}
				if(rawLines[i].StartsWith("text"))
				{
					passedDescription = GetValue(rawLines[i]);
					// The two-character sequence backslash-n in the file becomes a real line
					// break.
					passedDescription = passedDescription.Replace("\\n","\n");
				}
				if(rawLines[i].StartsWith("model"))
				{
					passedMPath = GetValue(rawLines[i]);
				}
				if(rawLines[i].StartsWith("camdist"))
				{
					passedCamDist = int.Parse(GetValue(rawLines[i]));
				}
			}

			//generate output values
			if(doWordWrap)
			{
				passedDescription = WordWrap(passedDescription, DESCRIPTION_LINEWIDTH,Globals.fontRoboto);
			}
			return new ListEntry(passedTitle,passedMPath,passedDescription,passedCamDist);
		}
		
		private string GetValue(string rawLine)
		{
			int startEquals = rawLine.IndexOf('=');
			if(startEquals< 0)
			{
				return string.Empty;
			}
			// Everything after the first '=' is the value, so later '=' characters stay in it; a
			// line with no '=' gives an empty string.
			string valueString = rawLine.Substring(startEquals,rawLine.Length-startEquals);
			valueString = valueString.Remove(0,1);
			valueString = valueString.Trim();
			return valueString;
		}
		
		
		/// <summary>
		/// Wraps text so that each line fits within the given width
		/// </summary>
		public string WordWrap(string text, float maxLineWidth, SpriteFont textFont)
		{
			string[] words = text.Split(' ');
			//build
			string wrappedText = string.Empty;
			float lineWidth = 0;
			// Each word adds its own width plus one space to the running line width, and that
			// width is compared with maxLineWidth.
			float spaceWidth = textFont.MeasureString(" ").X;
			//loop over words
			foreach(string word in words)
			{
				Vector2 size = textFont.MeasureString(word);
				//check for user-specified breaks 
				if(word.Contains("\n"))
				{
					// A word that contains a newline is kept as it is, and the width count
					// restarts from that word, so the user's break starts a new line.
					wrappedText += word + " ";
					lineWidth = size.X + spaceWidth;
				}
				//check for the line being too full
				else if(lineWidth + size.X < maxLineWidth)
				{
					wrappedText += word + " ";
					lineWidth += size.X + spaceWidth;
				}
				else
				{
					// When the word would reach the limit it starts a new line. A single word
					// wider than the limit still gets a line to itself.
					wrappedText += "\n" + word + " ";
					lineWidth = size.X + spaceWidth;
				}
			}
			// The result always ends with a trailing space.
			return wrappedText;
			
		}
		
	}
}
