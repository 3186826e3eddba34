/*
 * Holds the user-editable fonts and colors for the SQL edit field, history box, log window and
 * data grid. The component-model attributes let a property grid group, label and reset each one.
 * The object owns its four Font instances and releases them in Dispose. A second class supplies
 * the saved profile names as a drop-down list for a string property, with "none" listed first.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Drawing;

namespace Nyx{
	/// <summary>
	/// Font and Color Properties Summary. 
	/// </summary>
	[System.ComponentModel.DefaultPropertyAttribute("Font") ] 
	public class FontColorProperty: IDisposable{

		#region props
		// fonts
		private Font sqlEditfield	= new Font("Verdana", 8.25f); 
		/// <summary>
		/// Each font starts as Verdana 8.25pt, the same value named in its DefaultValueAttribute.
		/// Both must change together, or a property grid will show the untouched start value as
		/// modified.
		/// </summary>
		private Font sqlHistory		= new Font("Verdana", 8.25f);  
		private Font sqlLogging		= new Font("Verdana", 8.25f); 
		private Font dataGridFont	= new Font("Verdana", 8.25f); 

		// colors
		private Color dataGridForeColor = Color.Black; 
		/// <summary>
		/// Color is a struct, so these getters hand out copies and callers cannot alter the stored
		/// value except through the setters.
		/// </summary>
		private Color dataGridBackColor = Color.White; 
		private Color dataGridAltForeColor	= Color.Black; 
		private Color dataGridAltBackColor	= Color.GhostWhite; 
		private Color dataGridSelForeColor	= Color.AliceBlue; 
		private Color dataGridSelBackColor	= Color.Gray;
		#endregion      
      
		#region Fonts

		// Public
		[System.ComponentModel.CategoryAttribute("Font"),
		System.ComponentModel.DescriptionAttribute("Datagrid font"),
		System.ComponentModel.DefaultValueAttribute(typeof(Font), "Verdana, 8.25F"),
		System.ComponentModel.DisplayName("DataGrid font")]
		public Font DataGrid{
			get{
				return dataGridFont;
			}set{
				// Dispose releases whichever Font these fields hold at that moment, so a Font
				// assigned here becomes owned by this object and must not be disposed by the
				// caller while still in use.
				dataGridFont = value;
			}
		}


		// Public
		[System.ComponentModel.CategoryAttribute("Font"),
		System.ComponentModel.DescriptionAttribute("Sql editfield font (Sql-Query)"),
		System.ComponentModel.DefaultValueAttribute(typeof(Font), "Verdana, 8.25F"),
		System.ComponentModel.DisplayName("Sql editfield")]
		public Font SqlEditField{
			get{
				return sqlEditfield;
			}set{
				sqlEditfield = value;
			}
		}

		
		[System.ComponentModel.CategoryAttribute("Font"),
		System.ComponentModel.DescriptionAttribute("Sql history combobox font"),
		System.ComponentModel.DefaultValueAttribute(typeof(Font), "Verdana, 8.25F"),
		System.ComponentModel.DisplayName("Sql history box")]
		public Font SqlHistory{
			get{
				return sqlHistory;
			}set{
				sqlHistory = value;
			}
		}

		
		[System.ComponentModel.CategoryAttribute("Font"),
		System.ComponentModel.DescriptionAttribute("Sql logwindow font"),
		System.ComponentModel.DefaultValueAttribute(typeof(Font), "Verdana, 8.25F"),
		System.ComponentModel.DisplayName("Sql logwindow")]
		public Font SqlLogging{
			get{
				return sqlLogging;
			}set{
				sqlLogging = value;
			}
		}
		#endregion

		#region Colors

		[System.ComponentModel.CategoryAttribute("Colors"),
		System.ComponentModel.DescriptionAttribute("Datagrid line fore color"),
		System.ComponentModel.DefaultValueAttribute(typeof(Color), "Black"),
		System.ComponentModel.DisplayName("DataGrid forecolor")]
		public Color ForeColor{
			get{
				return dataGridForeColor;
			}set{
				dataGridForeColor = value;
			}
		}


		[System.ComponentModel.CategoryAttribute("Colors"),
		System.ComponentModel.DescriptionAttribute("Datagrid line back color"),
		System.ComponentModel.DefaultValueAttribute(typeof(Color), "White"),
		System.ComponentModel.DisplayName("DataGrid backcolor")]
		public Color BackColor{
			get{
				return dataGridBackColor;
			}set{
				dataGridBackColor = value;
			}
		}


		/// <summary>
		/// The alternate and selected colors sit in their own categories so a property grid lists
		/// them apart from the plain line colors.
		/// </summary>
		[System.ComponentModel.CategoryAttribute("Colors - alternate"),
		System.ComponentModel.DescriptionAttribute("Datagrid alternating line fore color"),
		System.ComponentModel.DefaultValueAttribute(typeof(Color), "Black"),
		System.ComponentModel.DisplayName("DataGrid alternating forecolor")]
		public Color AlternateForeColor{
			get{
				return dataGridAltForeColor;
			}set{
				dataGridAltForeColor = value;
			}
		}


		[System.ComponentModel.CategoryAttribute("Colors - alternate"),
		System.ComponentModel.DescriptionAttribute("Datagrid alternating line back color"),
		System.ComponentModel.DefaultValueAttribute(typeof(Color), "GhostWhite"),
		System.ComponentModel.DisplayName("DataGrid alternating backcolor")]
		public Color AlternateBackColor{
			get{
				return dataGridAltBackColor;
			}set{
				dataGridAltBackColor = value;
			}
		}


		[System.ComponentModel.CategoryAttribute("Colors - selected"),
		System.ComponentModel.DescriptionAttribute("Datagrid selected line fore color"),
		System.ComponentModel.DefaultValueAttribute(typeof(Color), "AliceBlue"),
		System.ComponentModel.DisplayName("DataGrid selected forecolor")]
		public Color SelectedForeColor{
			get{
				return dataGridSelForeColor;
			}set{
				dataGridSelForeColor = value;
			}
		}


		[System.ComponentModel.CategoryAttribute("Colors - selected"),
		System.ComponentModel.DescriptionAttribute("Datagrid selected line back color"),
		System.ComponentModel.DefaultValueAttribute(typeof(Color), "Gray"),
		System.ComponentModel.DisplayName("DataGrid selected backcolor")]
		public Color SelectedBackColor{
			get{
				return dataGridSelBackColor;
			}set{
				dataGridSelBackColor = value;
			}
		}
		#endregion
		
		/// <summary>
		/// Fonts are released only on the explicit path; when disposing is false nothing is
		/// touched, since the Font objects may already have been finalized themselves.
		/// </summary>
		protected virtual void Dispose(bool disposing){
			if (disposing){
				sqlEditfield.Dispose();
				sqlHistory.Dispose();
				sqlLogging.Dispose();
				dataGridFont.Dispose();
			}
		}
		public void Dispose(){
			Dispose(true);
			// No finalizer is declared in this class, so this call only matters for a subclass
			// that adds one.
			GC.SuppressFinalize(this);
		}
	}


	/// <summary>
	/// Provides the saved profile names as standard values
	/// </summary>
	public class DefaultProfileConverter: StringConverter {
        
		/// <summary>
		/// Returning true makes a property grid show a drop-down of the values below; exclusivity
		/// stays at the StringConverter default, so typed text outside the list is still accepted.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context){
			return true;
		}



		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			string[] allProfiles = null;
            
			if (NyxMain.HTProfiles != null){

				// Counting starts at 1 because slot 0 is reserved for "none". For example, with
				// two profiles the array has three slots: "none" followed by the two keys in the
				// enumeration order of HTProfiles.
				int profileCount= 1;
				allProfiles = new string[NyxMain.HTProfiles.Count+1];

				allProfiles[0] = "none";
                
				foreach(DictionaryEntry e in NyxMain.HTProfiles) {
					// Only the keys are listed; the stored profile values themselves are not read
					// here.
					allProfiles[profileCount++] = e.Key.ToString();
				}
			}
            
			return new TypeConverter.StandardValuesCollection(allProfiles);
		}
	}
    
}
