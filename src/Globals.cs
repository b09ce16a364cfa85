/*
 * Holds the art book's shared settings and assets as static fields: a fixed window title, colors
 * and distances, plus fonts, textures, sounds and concept pictures that stay null until Initialize
 * loads them from a ContentManager. Initialize must therefore run once the content manager exists
 * and before any code reads these asset fields. Concept pictures are keyed by the
 * conceptImageNames enum, whose member names double as asset file names under the pictures folder.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.IO.IsolatedStorage;

namespace artbook_fna
{
	/// <summary>
	/// Members take implicit values 0 to 18 in declaration order, so each value is its own index
	/// into Globals.conceptImage, and each name must match an asset in the pictures folder or
	/// loading fails.
	/// </summary>
	public enum conceptImageNames
	{
		ballbot, bikes, farfigrail, gasmask, hideout, hosp, magnet, maisy, poncho, robot, 
		signturn, switcher, towers2, train, truck, vendor, weevil, windowwasher, women,
	}

	public static class Globals
	{
		public static string WINDOWNAME = "Quadrilateral Cowboy Art Book";
		public static Color COLOR_BACKGROUND = new Color(218, 209, 186);
		public static Color COLOR_TITLE = new Color(50,160,220);
		public static Color COLOR_TEXT = new Color(127,122,108);
		public static int LISTPAGE_MODEL_DISTANCE = 14000;
		public static int MODELVIEWER_MODEL_DISTANCE = 4000;
		
		/// <summary>
		/// Initialize does not set this, so it stays null until assigned elsewhere.
		/// </summary>
		public static ScreenManager screenManager;

		//fonts
		public static SpriteFont fontRoboto;
		public static SpriteFont fontRoundslab;
		public static SpriteFont fontRoundslab20;
		public static SpriteFont fontRoboto16;

		//textures
		public static Texture2D white;
		public static Texture2D button;
		public static Texture2D arrow_up;
		public static Texture2D arrow_left;
		public static Texture2D arrow_right;
		public static Texture2D camera;
		public static Texture2D wireframe;
		public static Texture2D controlbar_arrow;
		public static Texture2D rotate;
		public static Texture2D dot;
		public static Texture2D icon_question;
		public static Texture2D icon_checkmark;
		public static Texture2D icon_fullscreen;
		public static Texture2D icon_audio;
		public static Texture2D icon_audio_no;
		public static Texture2D icon_resolution;
		public static Texture2D icon_close;
		public static Texture2D icon_menu;
		
		public static Texture2D dropshadow;
		public static Texture2D reel;
		public static Texture2D icon_texture;

		//sounds
		public static SoundEffect ui_click;
		public static SoundEffect ui_whooshlow1;
		public static SoundEffect ui_whoosh;
		public static SoundEffect ui_rollover;
		
		/// <summary>
		/// Indexed by casting a conceptImageNames value to int; for example,
		/// (int)conceptImageNames.maisy is 7 and gives the texture loaded from pictures\maisy.
		/// </summary>
		public static Texture2D[] conceptImage;
		/// <summary>
		/// Asset paths are relative to the content manager's root and use backslash separators; if
		/// an asset is missing, Content.Load throws, and no field after it gets loaded.
		/// </summary>
		public static void Initialize(ContentManager Content)
		{
			fontRoboto = Content.Load<SpriteFont>(@"fonts\roboto24");
			fontRoundslab = Content.Load<SpriteFont>(@"fonts\roundslabserif40");
			fontRoundslab20 = Content.Load<SpriteFont> (@"fonts\roundslabserif20");
			fontRoboto16 = Content.Load<SpriteFont> (@"fonts\roboto16");
			
			arrow_up = Content.Load<Texture2D>(@"textures\arrow_up");
			arrow_left = Content.Load<Texture2D>(@"textures\arrow_left");
			arrow_right = Content.Load<Texture2D>(@"textures\arrow_right");
			button = Content.Load<Texture2D> (@"textures\button");
			camera = Content.Load<Texture2D> (@"textures\camera");
			wireframe = Content.Load<Texture2D> (@"textures\wireframe");
			controlbar_arrow = Content.Load<Texture2D> (@"textures\controlbar_arrow");
			rotate = Content.Load<Texture2D> (@"textures\rotate");
			dot = Content.Load<Texture2D> (@"textures\dot");
			icon_question = Content.Load<Texture2D> (@"textures\icon_question");
			icon_checkmark = Content.Load<Texture2D> (@"textures\icon_checkmark");
			icon_fullscreen = Content.Load<Texture2D> (@"textures\icon_fullscreen");
			icon_audio = Content.Load<Texture2D> (@"textures\icon_audio");
			icon_audio_no = Content.Load<Texture2D> (@"textures\icon_audio_no");
			icon_resolution = Content.Load<Texture2D> (@"textures\icon_resolution");
			icon_close = Content.Load<Texture2D> (@"textures\icon_close");
			icon_menu = Content.Load<Texture2D> (@"textures\icon_menu");

			dropshadow = Content.Load<Texture2D> (@"textures\dropshadow");
			reel = Content.Load<Texture2D> (@"textures\reel");
			icon_texture = Content.Load<Texture2D> (@"textures\icon_texture");
			
			ui_click = Content.Load<SoundEffect>(@"sound_ui\click");
			ui_whooshlow1 = Content.Load<SoundEffect> (@"sound_ui\whooshlow1");
			ui_whoosh = Content.Load<SoundEffect>(@"sound_ui\whoosh");
			ui_rollover = Content.Load<SoundEffect> (@"sound_ui\rollover");
			
			//load concept images
			int length = Enum.GetNames(typeof(conceptImageNames)).Length;
			// Taking the size from the enum's member count keeps the array in step when names are
			// added or removed.
			conceptImage = new Texture2D[length];
			for(int i=0; i<length; i++)
			{
				// Looking up a name by integer works only because the enum values run unbroken
				// from zero. For example, i of 0 gives "ballbot", so file becomes
				// pictures\ballbot.
				string name = Enum.GetName(typeof(conceptImageNames), i);
				string file = string.Format (@"pictures\{0}",name);
				conceptImage[i] = Content.Load<Texture2D>(file);
			}
		}
	}
}
