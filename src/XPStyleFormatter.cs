using System;
using System.Windows.Forms;

namespace TrainzDownloaderPro
{
	/// <summary>
	/// Contains common methods for all classes
	/// </summary>
	public class XPStyleFormatter 
	{
		/// <summary>
		/// This is a recursive method to format the raised edge flat controls for improved interface appearance in Windows XP.
		/// </summary>
		private static void RecursivelyFormatForWinXP(System.Windows.Forms.Control control)
		{
			// Only controls whose direct base type is ButtonBase are changed. Subclasses of
			// Button, CheckBox or RadioButton are left alone.
			for (int i = 0; i < control.Controls.Count; i++)
			{
				if(control.Controls[i].GetType().BaseType == typeof(ButtonBase))
				{
					((ButtonBase)control.Controls[i]).FlatStyle = FlatStyle.System;
				}
				if(control.Controls.Count > 0)
				{
					RecursivelyFormatForWinXP(control.Controls[i]);
				}
			}
		}
		
		/// <summary>
		/// Adjusts (flattens out) the borders of the buttons and similar raised edge controls 
		/// on a Form to that of XP style Windows
		/// </summary>
		/// <param name="theControl">a control on the form that is being loaded and formatted for Windows XP</param>
		public static void FormatForWinXP(System.Windows.Forms.Control theControl)
		{
			// Applies only on Windows XP or later, which is major 5 with minor above 0 or any
			// higher major, and only when a side-by-side manifest sits next to the executable.
			// Without the manifest, System flat style would not draw with themes.
			if((Environment.OSVersion.Version.Major > 5 | (Environment.OSVersion.Version.Major == 5 & Environment.OSVersion.Version.Minor > 0)) & System.IO.File.Exists(Application.ExecutablePath + ".manifest"))
			{					
				for (int i = 0; i < theControl.Controls.Count; i++)
				{
					if(theControl.Controls[i].GetType().BaseType == typeof(ButtonBase))
					{
						((ButtonBase)theControl.Controls[i]).FlatStyle = FlatStyle.System;
					}
					RecursivelyFormatForWinXP(theControl.Controls[i]);
				}
			}
		}
	}

}
