/*
 * Holds the client's process-wide state and helpers, all as static members of one class. The state
 * covers user function flags, licences, languages, global settings, the image list and the
 * per-form translated texts and messages, most of it filled from database queries on the kernel
 * object. Setup methods must run before the members that read their results: LoadMessages before
 * GetMessage, FillLanguages before GenerateXML, GetUserData and Getglobalsettings before the
 * values they set are read. Document and paper names are built from sequence definitions and
 * folder paths, with a transaction around the counter. Form texts are written to and read from a
 * localization XML keyed by control names.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using System.Collections.Generic;
using static NorriLix.ArchiDMSNET_Class;
using System.Text.RegularExpressions;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Security.Cryptography;

namespace NorriLix
{
	/// <summary>
	/// Static container, so every field here is shared by the whole process. Nothing is reset
	/// unless a loader method clears it itself, as LoadIcons and FillLanguages do.
	/// </summary>
	public static class Global
	{
		/// <summary>
		/// One row of the user's function table: a numeric function id and its state, where 1 means
		/// enabled for the flag properties below.
		/// </summary>
		public class FunWithState
		{
			public int ID_Function { get; set; }
			public int State { get; set; }
		}


		/// <summary>
		/// Snapshot of the current user's enabled functions, taken once in the constructor. Later
		/// changes in the database need a new instance.
		/// </summary>
		public class UserFunctions
		{

			/// <summary>
			/// Keyed by ID_Function, so each flag property reads its row with one dictionary
			/// lookup.
			/// </summary>
			Dictionary<int, FunWithState> functions = new Dictionary<int, FunWithState>();

			/// <summary>
			/// Loads every function row for kernel.usrID. A repeated ID_Function in the result
			/// makes Dictionary.Add throw, so the query must return each id at most once.
			/// </summary>
			public UserFunctions()
			{
				string desc = string.Empty;
				DataTable dt = new DataTable();
				kernel.EnumUserFunctionsIdUser(ref desc, ref dt, kernel.usrID);

				for (int i = 0; i < dt.Rows.Count; i++)
				{
                    // The state column is converted with Convert.ToInt32, so a DBNull there throws
                    // InvalidCastException instead of being read as zero.
                    FunWithState funSt = new FunWithState
                    {
                        ID_Function = Convert.ToInt32(dt.Rows[i]["ID_Function"]),
                        State = Convert.ToInt32(dt.Rows[i]["State"])
                    };
                    functions.Add(Convert.ToInt32(dt.Rows[i]["ID_Function"]), funSt);
				}

			}
			/// <summary>
			/// Every flag property follows this pattern: read a fixed function id and return true
			/// only when its State is exactly 1. An id absent from the table raises
			/// KeyNotFoundException, which the empty catch turns into false, so a missing function
			/// counts as disabled.
			/// </summary>
			public bool PaperAutoName
			{
				get
				{
					bool retVal = false;

					try
					{
						// Function id 2; a state of 0, 2 or any value other than 1 gives false.
						retVal = functions[2].State == 1 ? true : false;

					}
					catch
					{
					}

					return retVal;
				}

			}
			public bool DocumentCreate
			{
				get
				{
					bool retVal = false;
					try
					{
						retVal = functions[3].State == 1 ? true : false;

					}
					catch
					{
					}
					return retVal;
				}

			}
			public bool ReadOnlyApproved
			{
				get
				{
					bool retVal = false;
					try
					{
						// The ids are not in property order: this one reads 6 while
						// ChangeDocumentName reads 5.
						retVal = functions[6].State == 1 ? true : false;
					}
					catch
					{
					}

					return retVal;
				}
			}
			public bool ChangeDocumentName
			{
				get
				{
					bool retVal = false;
					try
					{
						retVal = functions[5].State == 1 ? true : false;
					}
					catch
					{
					}

					return retVal;
				}
			}
			public bool InsertOuterDoc
			{
				get
				{
					bool retVal = false;
					try
					{
						retVal = functions[7].State == 1 ? true : false;
					}
					catch
					{
					}

					return retVal;
				}
			}
			public bool ShowPdfOnly
			{
				get
				{
					bool retVal = false;
					try
					{
						// Ids 21 and 22 back the two PDF display flags; ids from 101 upward are
						// read by the later properties in the same way.
						retVal = functions[21].State == 1 ? true : false;
					}
					catch
					{
					}

					return retVal;
				}
			}
			public bool ShowPdfSource
			{
				get
				{
					bool retVal = false;
					try
					{
						retVal = functions[22].State == 1 ? true : false;
					}
					catch
					{
					}

					return retVal;
				}
			}

			public bool AllowAddAttrValue
			{
				get
				{
					bool retVal = false;
					try
					{
						retVal = functions[23].State == 1 ? true : false;
					}
					catch
					{
					}

					return retVal;
				}
			}
			public bool AllowCreateAppProj
			{
				get
				{
					bool retVal = false;
					try
					{
						retVal = functions[24].State == 1 ? true : false;
					}
					catch
					{
					}

					return retVal;
				}
			}
			public bool CaseCancel
			{
				get
				{
					bool retVal = false;
					try
					{
						// Reads function id 101; a missing row or any state other than 1 leaves
						// the property false.
						retVal = functions[101].State == 1 ? true : false;
					}
					catch
					{
					}

					return retVal;
				}
			}
			public bool PodmienPdf
			{
				get
				{
					bool retVal = false;
					try
					{
						retVal = functions[103].State == 1 ? true : false;
					}
					catch
					{
					}

					return retVal;
				}
			}

			public bool UserCanEditAttrAfterApprove
			{
				get
				{
					bool retVal = false;
					try
					{
						retVal = functions[104].State == 1 ? true : false;
					}
					catch
					{
					}

					return retVal;
				}
			}

			public bool CanChooseUserFromGroup
			{
				get
				{
					bool retVal = false;
					try
					{
						retVal = functions[201].State == 1 ? true : false;
					}
					catch
					{
					}

					return retVal;
				}
			}

			public bool UserCanUndoCheckOut
			{
				get
				{
					bool retVal = false;
					try
					{
						retVal = functions[202].State == 1 ? true : false;
					}
					catch
					{
					}

					return retVal;
				}
			}

			public bool AnyPathFromInstruction
			{
				get
				{
					bool retVal = false;
					try
					{
						retVal = functions[203].State == 1 ? true : false;
					}
					catch
					{
					}

					return retVal;
				}
			}

		}


		/// <summary>
		/// Licence record filled by kernel.FillLicenses. Setting ID also sets LicenceName, so the
		/// name always matches the last ID that was assigned.
		/// </summary>
		public class LicenseData
		{
			int ID_p;

			public int ID
			{
				get { return ID_p; }
				set
				{
					ID_p = value;

					// Codes 1, 2 and 4 and codes 11, 12 and 14 each get their own display name;
					// any other code, zero included, gets the fallback name of the default branch.
					switch (value)
					{
						case 1:
							LicenceName = "Czynna na serwer";
							break;
						case 2:
							LicenceName = "Bierna na serwer";
							break;
						case 4:
							LicenceName = "DPM na serwer";
							break;
						case 11:
							LicenceName = "Czynna na bazę";
							break;
						case 12:
							LicenceName = "Bierna na bazę";
							break;
						case 14:
							LicenceName = "DPM na bazę";
							break;
						default:
							LicenceName = "Nieznana";
							break;
					}
				}
			}
			/// <summary>
			/// The setter is private, so the only way to change the name is by assigning ID.
			/// </summary>
			public string LicenceName { get; private set; }
			public string Wersja { get; set; }
			public string Wersja_net { get; set; }
			public string Podmiot { get; set; }
			public string Klucz { get; set; }
			public string Klucz_net { get; set; }
			public int IleLicencji { get; set; }
			public string Glpodmiot { get; set; }

		}

		/// <summary>
		/// Immutable language entry built by FillLanguages from one row of the languages table.
		/// </summary>
		public class Lang
		{
			int language_id;
			string name;
			string shortName;

			public Lang(int language_id, string name, string shortName)
			{
				this.language_id = language_id;
				this.name = name;
				this.shortName = shortName;
			}

			public int Language_ID
			{
				get { return language_id; }
			}
			public string Name
			{
				get { return name; }
			}
			public string ShortName
			{
				get { return shortName; }
			}


		}


		/// <summary>
		/// Message texts shared by all forms, filled by LoadMessages and read by GetMessage. Values
		/// keep their XML escapes until GetMessage removes them.
		/// </summary>
		static Dictionary<string, string> msgDict = new Dictionary<string, string>();
		/// <summary>
		/// Keyed by language_id and exposed through LangTypes. GetXML uses its Count to decide how
		/// many tekst_N elements each row gets.
		/// </summary>
		static Dictionary<int, Lang> langTypes = new Dictionary<int, Lang>();
		/// <summary>
		/// Replaced or filled by FillLicenses through the ref argument.
		/// </summary>
		public static List<LicenseData> licenses = new List<LicenseData>();
		private static short genLinksType;

		/// <summary>
		/// Rebuilt on every Getglobalsettings call; it receives four entries only when setting 15
		/// splits into exactly three parts.
		/// </summary>
		static ArrayList arList = null;


		/// <summary>
		/// Set by GetUserData from UserAppPrivs and capped at 24 for licence type "B".
		/// </summary>
		public static int UserPrivs;
		public static int NumIlZD;


		/// <summary>
		/// Assigned outside this class; it is not created here.
		/// </summary>
		public static UserFunctions userFunctions;

		/// <summary>
		/// Typ licencji
		/// </summary>
		public static string licenceType;

		/// <summary>
		///  Całkowita długość nazwy dokumentu
		/// </summary>
		public static int DocMaxLen { get; set; }

		/// <summary>
		/// The getter always returns 0 and the setter discards its value, so the assignment in
		/// Getglobalsettings leaves no trace.
		/// </summary>
		public static short ZablokujPlik
		{
			get { return 0; }
			set { }
		}
		public static int idProjTemplate { get; set; }
		public static int idProjCaseTemplate { get; set; }
		public static int idProjStampTemplate { get; set; }

		public static string CMStruktExt { get; set; }
		public static short CopyToDesc { get; set; }
		public static short CopyToHistory { get; set; }
		public static int DocCount { get; set; }
		public static string DocDefaultRev { get; set; }
		public static string EmailAdress { get; set; }
		public static string SMTP { get; set; }
		public static string AuthenticationAccount { get; set; }
		public static string AuthenticationPass { get; set; }

		public static ImageList icons = new ImageList();

		/// <summary>
		/// Written only by Getglobalsettings from setting 10, where a stored byte of 255 becomes
		/// -1.
		/// </summary>
		private static short linksType;

		/// <summary>
		/// First byte of global setting 30 as loaded by Getglobalsettings, 0 to 255.
		/// </summary>
		public static int LangInsertingEveliable;

		public static UserSettings userSettings { get; set; }

		/// <summary>
		/// Cache for DefRev; null means the registry has not been read yet.
		/// </summary>
		static string defrev = null;
		/// <summary>
		/// Domyślna rewizja plików
		/// </summary>
		public static string DefRev
		{
			get
			{
				// Lazy load: the default "A" applies when the key or the value is missing, and a
				// stored value replaces it. The result is cached, so later registry edits by other
				// processes are not seen.
				if (defrev == null)
				{
					defrev = "A";
					RegistryKey hive = Registry.CurrentUser.OpenSubKey(@"software\EvsaVia\DMS");
					if (hive != null)
					{
						object el = hive.GetValue("DefRev");
						if (el != null) defrev = el.ToString();
					}
				}
				return defrev;
			}
			set
			{
				defrev = value;
				// CreateSubKey opens the key or creates it, so the first write works even when no
				// key exists yet.
				RegistryKey hive = Registry.CurrentUser.CreateSubKey(@"software\EvsaVia\DMS", RegistryKeyPermissionCheck.ReadWriteSubTree);
				hive.SetValue("DefRev", defrev);
			}
		}

		/// <summary>
		/// Cache for WorkDir; null means not yet resolved.
		/// </summary>
		static string workdir = null;
		public static string WorkDir
		{
			get
			{
				// The default is an ADMSWork folder under the user's Documents; a WorkDir registry
				// value overrides it. Only the first call reads the registry.
				if (workdir == null)
				{
					workdir = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\ADMSWork";
					RegistryKey hive = Registry.CurrentUser.OpenSubKey(@"Software\EvsaVia\DMS");
					if (hive != null)
					{
						object el = hive.GetValue("WorkDir");
						if (el != null) workdir = el.ToString();
					}
				}
				// Runs on every read, not only the first, so a folder deleted while the program
				// runs is recreated before the path is returned. CreateDirectory does nothing when
				// the folder exists.
				Directory.CreateDirectory(workdir);
				return workdir;
			}
			set
			{
				// Updates the cache at once and persists the path under the same current-user key
				// that the getter reads.
				workdir = value;
				RegistryKey hive = Registry.CurrentUser.CreateSubKey(@"software\EvsaVia\DMS", RegistryKeyPermissionCheck.ReadWriteSubTree);
				hive.SetValue("WorkDir", workdir);
			}
		}

		public static short GenLinksType
		{
			get { return genLinksType; }
			set { genLinksType = value; }
		}

		/// <summary>
		/// Rebuilds the shared image list by key. Order matters: each composite image is made by
		/// reading earlier entries by key, so base images and the WIELE, TIME and WYKRZYKNIK
		/// overlays must be added before the images built from them. Database images are appended
		/// last under their ID text.
		/// </summary>
		public static void LoadIcons()
		{
			// Clearing first lets the method run again without leaving the previous set of images
			// in the list.
			icons.Images.Clear();

			// The image under the empty key is what a lookup with an empty key name finds.
			icons.Images.Add("", global::ZenriRel.Properties.Resources.emptyIcon);
			icons.Images.Add("WIELE", global::ZenriRel.Properties.Resources.WIELE);
			icons.Images.Add("TIME", global::ZenriRel.Properties.Resources.TIME);

			icons.Images.Add("paper", global::ZenriRel.Properties.Resources.paper);
			// Composite images: the base bitmap and the overlay are converted to icon handles and
			// merged by IconFromRegistry.AddIconOverlay. The ".2" and "_link" variants use the
			// WIELE overlay and the "_zaw" variants use TIME.
			icons.Images.Add("paper.2", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["paper"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));

			icons.Images.Add("nofile", global::ZenriRel.Properties.Resources.nofile);
			icons.Images.Add("nofile.2", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["nofile"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));

			icons.Images.Add("sprawa_close", global::ZenriRel.Properties.Resources.sprawa_close);
			icons.Images.Add("sprawa_lupka", global::ZenriRel.Properties.Resources.sprawa_lupka);
			icons.Images.Add("sprawa_nadz_close", global::ZenriRel.Properties.Resources.sprawa_nadz_close);
			icons.Images.Add("sprawa_nadz_open", global::ZenriRel.Properties.Resources.sprawa_nadz_open);
			icons.Images.Add("sprawa_open", global::ZenriRel.Properties.Resources.sprawa_open);
			icons.Images.Add("sprawa_open_lupka", global::ZenriRel.Properties.Resources.sprawa_open_lupka);
			icons.Images.Add("sprawa_close_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_close"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_lupka_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_lupka"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_nadz_close_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_nadz_close"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_nadz_open_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_nadz_open"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_open_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_open"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_open_lupka_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_open_lupka"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));

			icons.Images.Add("sprawa_close_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_close"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["TIME"]).GetHicon())));
			icons.Images.Add("sprawa_lupka_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_lupka"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["TIME"]).GetHicon())));
			icons.Images.Add("sprawa_nadz_close_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_nadz_close"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["TIME"]).GetHicon())));
			icons.Images.Add("sprawa_nadz_open_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_nadz_open"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["TIME"]).GetHicon())));
			icons.Images.Add("sprawa_open_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_open"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["TIME"]).GetHicon())));

			icons.Images.Add("sprawa_open_lupka_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_open_lupka"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["TIME"]).GetHicon())));
			// These "_link_zaw" entries start from the matching "_link" image, so the "_link"
			// entries above must already exist.
			icons.Images.Add("sprawa_close_link_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_close_link"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_lupka_link_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_lupka_link"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_nadz_close_link_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_nadz_close_link"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_nadz_open_link_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_nadz_open_link"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_open_link_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_open_link"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_open_lupka_link_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_open_lupka_link"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));

			// The same set of base, "_link" and "_zaw" variants is repeated for the "edy" and
			// "zat" families. The "zamk" and "wycof" families get base and "_link" variants only.
			icons.Images.Add("sprawa_edy_close", global::ZenriRel.Properties.Resources.sprawa_edy_close);
			icons.Images.Add("sprawa_edy_lupka", global::ZenriRel.Properties.Resources.sprawa_edy_lupka);
			icons.Images.Add("sprawa_edy_nadz_close", global::ZenriRel.Properties.Resources.sprawa_edy_nadz_close);
			icons.Images.Add("sprawa_edy_nadz_open", global::ZenriRel.Properties.Resources.sprawa_edy_nadz_open);
			icons.Images.Add("sprawa_edy_open", global::ZenriRel.Properties.Resources.sprawa_edy_open);
			icons.Images.Add("sprawa_edy_open_lupka", global::ZenriRel.Properties.Resources.sprawa_edy_open_lupka);
			icons.Images.Add("sprawa_edy_close_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_edy_close"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_edy_lupka_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_edy_lupka"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_edy_nadz_close_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_edy_nadz_close"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_edy_nadz_open_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_edy_nadz_open"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_edy_open_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_edy_open"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_edy_open_lupka_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_edy_open_lupka"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));


			icons.Images.Add("sprawa_edy_close_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_edy_close"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["TIME"]).GetHicon())));
			icons.Images.Add("sprawa_edy_lupka_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_edy_lupka"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["TIME"]).GetHicon())));
			icons.Images.Add("sprawa_edy_nadz_close_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_edy_nadz_close"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["TIME"]).GetHicon())));
			icons.Images.Add("sprawa_edy_nadz_open_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_edy_nadz_open"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["TIME"]).GetHicon())));
			icons.Images.Add("sprawa_edy_open_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_edy_open"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["TIME"]).GetHicon())));

			icons.Images.Add("sprawa_edy_open_lupka_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_edy_open_lupka"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["TIME"]).GetHicon())));
			icons.Images.Add("sprawa_edy_close_link_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_edy_close_link"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_edy_lupka_link_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_edy_lupka_link"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_edy_nadz_close_link_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_edy_nadz_close_link"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_edy_nadz_open_link_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_edy_nadz_open_link"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_edy_open_link_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_edy_open_link"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_edy_open_lupka_link_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_edy_open_lupka_link"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));

			icons.Images.Add("sprawa_zat_close", global::ZenriRel.Properties.Resources.sprawa_zat_close);
			icons.Images.Add("sprawa_zat_lupka", global::ZenriRel.Properties.Resources.sprawa_zat_lupka);
			icons.Images.Add("sprawa_zat_nadz_close", global::ZenriRel.Properties.Resources.sprawa_zat_nadz_close);
			icons.Images.Add("sprawa_zat_nadz_open", global::ZenriRel.Properties.Resources.sprawa_zat_nadz_open);
			icons.Images.Add("sprawa_zat_open", global::ZenriRel.Properties.Resources.sprawa_zat_open);
			icons.Images.Add("sprawa_zat_open_lupka", global::ZenriRel.Properties.Resources.sprawa_zat_open_lupka);
			icons.Images.Add("sprawa_zat_close_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zat_close"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_zat_lupka_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zat_lupka"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_zat_nadz_close_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zat_nadz_close"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_zat_nadz_open_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zat_nadz_open"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_zat_open_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zat_open"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_zat_open_lupka_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zat_open_lupka"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));


			icons.Images.Add("sprawa_zat_close_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zat_close"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["TIME"]).GetHicon())));
			icons.Images.Add("sprawa_zat_lupka_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zat_lupka"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["TIME"]).GetHicon())));
			icons.Images.Add("sprawa_zat_nadz_close_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zat_nadz_close"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["TIME"]).GetHicon())));
			icons.Images.Add("sprawa_zat_nadz_open_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zat_nadz_open"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["TIME"]).GetHicon())));
			icons.Images.Add("sprawa_zat_open_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zat_open"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["TIME"]).GetHicon())));
			icons.Images.Add("sprawa_zat_open_lupka_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zat_open_lupka"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["TIME"]).GetHicon())));
			icons.Images.Add("sprawa_zat_close_link_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zat_close_link"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_zat_lupka_link_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zat_lupka_link"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_zat_nadz_close_link_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zat_nadz_close_link"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_zat_nadz_open_link_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zat_nadz_open_link"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_zat_open_link_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zat_open_link"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_zat_open_lupka_link_zaw", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zat_open_lupka_link"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));

			icons.Images.Add("sprawa_zamk_close", global::ZenriRel.Properties.Resources.sprawa_zamk_close);
			icons.Images.Add("sprawa_zamk_lupka", global::ZenriRel.Properties.Resources.sprawa_zamk_lupka);
			icons.Images.Add("sprawa_zamk_nadz_close", global::ZenriRel.Properties.Resources.sprawa_zamk_nadz_close);
			icons.Images.Add("sprawa_zamk_nadz_open", global::ZenriRel.Properties.Resources.sprawa_zamk_nadz_open);
			icons.Images.Add("sprawa_zamk_open", global::ZenriRel.Properties.Resources.sprawa_zamk_open);
			icons.Images.Add("sprawa_zamk_open_lupka", global::ZenriRel.Properties.Resources.sprawa_zamk_open_lupka);
			icons.Images.Add("sprawa_zamk_close_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zamk_close"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_zamk_lupka_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zamk_lupka"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_zamk_nadz_close_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zamk_nadz_close"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_zamk_nadz_open_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zamk_nadz_open"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_zamk_open_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zamk_open"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_zamk_open_lupka_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_zamk_open_lupka"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));


			icons.Images.Add("sprawa_wycof_close", global::ZenriRel.Properties.Resources.sprawa_wycof_close);
			icons.Images.Add("sprawa_wycof_lupka", global::ZenriRel.Properties.Resources.sprawa_wycof_lupka);
			icons.Images.Add("sprawa_wycof_nadz_close", global::ZenriRel.Properties.Resources.sprawa_wycof_nadz_close);
			icons.Images.Add("sprawa_wycof_nadz_open", global::ZenriRel.Properties.Resources.sprawa_wycof_nadz_open);
			icons.Images.Add("sprawa_wycof_open", global::ZenriRel.Properties.Resources.sprawa_wycof_open);
			icons.Images.Add("sprawa_wycof_open_lupka", global::ZenriRel.Properties.Resources.sprawa_wycof_open_lupka);
			icons.Images.Add("sprawa_wycof_close_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_wycof_close"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_wycof_lupka_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_wycof_lupka"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_wycof_nadz_close_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_wycof_nadz_close"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_wycof_nadz_open_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_wycof_nadz_open"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_wycof_open_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_wycof_open"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("sprawa_wycof_open_lupka_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["sprawa_wycof_open_lupka"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));


			// The node and project families have fewer base images, and only the project images
			// get "_link" variants.
			icons.Images.Add("sprawa_node_close", global::ZenriRel.Properties.Resources.sprawa_node_close);
			icons.Images.Add("sprawa_node_lupka", global::ZenriRel.Properties.Resources.sprawa_node_lupka);
			icons.Images.Add("sprawa_node_nadz_close", global::ZenriRel.Properties.Resources.sprawa_node_nadz_close);
			icons.Images.Add("sprawa_node_open_lupka", global::ZenriRel.Properties.Resources.sprawa_node_open_lupka);

			icons.Images.Add("projekt_close", global::ZenriRel.Properties.Resources.projekt_close);
			icons.Images.Add("projekt_lupka", global::ZenriRel.Properties.Resources.projekt_lupka);
			icons.Images.Add("projekt_nadz_close", global::ZenriRel.Properties.Resources.projekt_nadz_close);
			icons.Images.Add("projekt_nadz_open", global::ZenriRel.Properties.Resources.projekt_nadz_open);
			icons.Images.Add("projekt_close_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["projekt_close"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("projekt_lupka_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["projekt_lupka"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("projekt_nadz_close_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["projekt_nadz_close"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));
			icons.Images.Add("projekt_nadz_open_link", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["projekt_nadz_open"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WIELE"]).GetHicon())));

			icons.Images.Add("SEARCH1", global::ZenriRel.Properties.Resources.SEARCH1);
			icons.Images.Add("SEARCH2", global::ZenriRel.Properties.Resources.SEARCH2);

			icons.Images.Add("WYKRZYKNIK", global::ZenriRel.Properties.Resources.WYKRZYKNIK);

			icons.Images.Add("DOKUMENTY", global::ZenriRel.Properties.Resources.DOKUMENTY);
			// Document icon with the exclamation overlay, built from the two images added just
			// before it.
			icons.Images.Add("DOKUMENTY_WYKRZYKNIK", IconFromRegistry.AddIconOverlay(Icon.FromHandle(((Bitmap)icons.Images["DOKUMENTY"]).GetHicon()),
				Icon.FromHandle(((Bitmap)icons.Images["WYKRZYKNIK"]).GetHicon())));

			icons.Images.Add("DOKUMENTY_SZARE", global::ZenriRel.Properties.Resources.DOKUMENTY_SZARE);

			string desc = string.Empty;
			DataTable dt = new DataTable();
			// Loads the images stored in the database. Each row's Image column must hold bytes
			// that Image.FromStream can decode, or the loop throws and the later "grupa" image is
			// not added.
			kernel.EnumImages(ref desc, ref dt);


			for (int i = 0; i < dt.Rows.Count; i++)
			{
				MemoryStream ms = new MemoryStream();
				ms.Write((byte[])dt.Rows[i]["Image"], 0, ((byte[])dt.Rows[i]["Image"]).Length);

				Image img = Image.FromStream(ms);
				// The key is the row's ID as text, so callers find these images with a numeric
				// string.
				icons.Images.Add(dt.Rows[i]["ID"].ToString(), img);

			}

			icons.Images.Add("grupa", global::ZenriRel.Properties.Resources.grupa);
		}

		/// <summary>
		/// Reads the global settings table into static fields, dispatching on prop_id. Each value
		/// is a byte array whose layout depends on the id. Returns false without changing anything
		/// when the kernel reports an error text. Ids not handled here are ignored.
		/// </summary>
		public static bool Getglobalsettings(ref string desc)
		{
			// Replaced before the query, so after a failed call arList is empty.
			arList = new ArrayList();
			DataTable dt = null;
			kernel.Getglobalsettings(ref desc, ref dt);

			if (desc != "") return false;

			foreach (DataRow dr in dt.Rows)
			{
				// Setting 15: ASCII text split on commas. Only a value with exactly three parts is
				// used; the first character of the first part and the last character of the third
				// are cut off as enclosing marks, and a fixed fourth label is added. For example,
				// {a,b,c} gives a, b, c and the label.
				if (Convert.ToInt32(dr["prop_id"]) == 15)
				{
					byte[] values = (byte[])dr["value"];
					string temp = System.Text.Encoding.ASCII.GetString(values);
					string[] tab = temp.Split(',');
					if (tab.Length == 3)
					{
						arList.Add(tab[0].Substring(1));
						arList.Add(tab[1]);
						arList.Add(tab[2].Substring(0, tab[2].Length - 1));
						arList.Add("Zamykająca");
					}
				}
				if (Convert.ToInt32(dr["prop_id"]) == 10)
				{
					// Only the first byte is read; 255 serves as the stored form of -1, because a
					// byte cannot hold a negative number.
					linksType = ((byte[])dr["value"])[0];

					if (linksType == 255) linksType = -1;
				}
				if (Convert.ToInt32(dr["prop_id"]) == 25)
				{
					// Same encoding as setting 10, stored in genLinksType and exposed through
					// GenLinksType.
					genLinksType = ((byte[])dr["value"])[0];

					if (genLinksType == 255) genLinksType = -1;
				}

				if (Convert.ToInt32(dr["prop_id"]) == 30)
				{
					LangInsertingEveliable = ((byte[])dr["value"])[0];
				}

				if (Convert.ToInt32(dr["prop_id"]) == 40)
				{
					byte[] values = (byte[])dr["value"];

					// Setting 40: the stored text has one enclosing character at each end, which
					// Substring(1, Length - 2) removes. A value shorter than two bytes makes
					// Substring throw.
					CMStruktExt = new System.Text.ASCIIEncoding().GetString(values);
					CMStruktExt = CMStruktExt.Substring(1, CMStruktExt.Length - 2);
					// A leading dot is added when missing, so the stored text xyz gives .xyz,
					// while .xyz is kept unchanged and an empty value stays empty.
					if (CMStruktExt.Length > 0)
						if (CMStruktExt[0] != '.')
							CMStruktExt = '.' + CMStruktExt;

				}

				if (Convert.ToInt32(dr["prop_id"]) == 45)
				{
					byte[] values = (byte[])dr["value"];
					// Setting 45 packs flags into bytes: byte 0 is CopyToHistory, byte 1 is
					// CopyToDesc, and an optional byte 2 goes to ZablokujPlik. The value needs at
					// least two bytes.
					CopyToHistory = values[0];
					CopyToDesc = values[1];
					if (values.Length > 2)
						ZablokujPlik = values[2];
				}

				if (Convert.ToInt32(dr["prop_id"]) == 5)
				{
					byte[] values = (byte[])dr["value"];
					// Setting 5 is a two-byte big-endian count; the bytes 1 and 44 give 1 * 256 +
					// 44 = 300.
					DocCount = values[0] * 256;
					DocCount += values[1];
				}

				if (Convert.ToInt32(dr["prop_id"]) == 35)
				{
					byte[] values = (byte[])dr["value"];
					// Settings 35, 55, 60, 65 and 70 are ASCII strings with one enclosing
					// character at each end, removed in the same way as for setting 40.
					DocDefaultRev = new System.Text.ASCIIEncoding().GetString(values);
					DocDefaultRev = DocDefaultRev.Substring(1, DocDefaultRev.Length - 2);
				}

				if (Convert.ToInt32(dr["prop_id"]) == 55)
				{
					byte[] values = (byte[])dr["value"];
					EmailAdress = new System.Text.ASCIIEncoding().GetString(values);
					EmailAdress = EmailAdress.Substring(1, EmailAdress.Length - 2);
				}

				if (Convert.ToInt32(dr["prop_id"]) == 60)
				{
					byte[] values = (byte[])dr["value"];
					SMTP = new System.Text.ASCIIEncoding().GetString(values);
					SMTP = SMTP.Substring(1, SMTP.Length - 2);
				}

				if (Convert.ToInt32(dr["prop_id"]) == 65)
				{
					byte[] values = (byte[])dr["value"];
					AuthenticationAccount = new System.Text.ASCIIEncoding().GetString(values);
					AuthenticationAccount = AuthenticationAccount.Substring(1, AuthenticationAccount.Length - 2);
				}

				if (Convert.ToInt32(dr["prop_id"]) == 70)
				{
					byte[] values = (byte[])dr["value"];
					AuthenticationPass = new System.Text.ASCIIEncoding().GetString(values);
					AuthenticationPass = AuthenticationPass.Substring(1, AuthenticationPass.Length - 2);
				}
			}

			return true;
		}

		/// <summary>
		/// Read-only access to the dictionary itself; callers can still change its contents, as
		/// FillLanguages does.
		/// </summary>
		public static Dictionary<int, Lang> LangTypes
		{
			get { return langTypes; }
		}
		/// <summary>
		/// Empties and refills LangTypes from the languages table. A repeated language_id makes Add
		/// throw and leaves the dictionary partly filled.
		/// </summary>
		public static void FillLanguages()
		{
			LangTypes.Clear();
			string desc = string.Empty;
			DataTable dt = null;
			ArchiDMSNET_Class.kernel.EnumLanguages(ref desc, ref dt);
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				int id = Convert.ToInt32(dt.Rows[i]["language_id"]);
				string name = dt.Rows[i]["name"].ToString();
				string shName = dt.Rows[i]["shortName"].ToString();
				Lang lang = new Lang(id, name, shName);
				LangTypes.Add(id, lang);
			}
		}

		public static void FillLicenses()
		{
			string desc = string.Empty;
			kernel.FillLicenses(ref desc, ref licenses);
		}
		/// <summary>
		/// Decodes base64 text and decrypts it with RSA using the key loaded from the XML string.
		/// The false argument selects PKCS#1 v1.5 padding instead of OAEP. The plaintext bytes are
		/// read as UTF-16 (Encoding.Unicode). Any failure, such as bad base64 or a key unable to
		/// decrypt, puts the exception message in desc and returns "".
		/// </summary>
		public static string Decrypt(ref string desc, string text)
		{
			string result = "";
			desc = "";
			try
			{
				int dwKeySize = 1024;
				string publicKey = "<RSA_KEY_XML_PLACEHOLDER>";

				RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(dwKeySize);
				rsa.FromXmlString(publicKey);
				byte[] baCipherText = Convert.FromBase64String(text);
				byte[] decryptedText = rsa.Decrypt(baCipherText, false);

				result = System.Text.Encoding.Unicode.GetString(decryptedText);

				return result;
			}
			catch (Exception ex)
			{
				desc = ex.Message;
			}

			return result;
		}


		/// <summary>
		/// Builds the folder-name part of a generated name from a backslash path. Pozycja "+n" or
		/// "n" skips the first n segments; "-n" keeps the last n. The kept segments are joined with
		/// sep1. SeqParsename holds backslash-separated in:out pairs that are applied as
		/// case-insensitive regex replacements. With getObjectSeqName and a project id, the path is
		/// first swapped for the folder's object sequence name.
		/// </summary>
		static public string GetProjectNames(string Pozycja, string sep1, string SeqParsename, string tvFullPath, bool getObjectSeqName = false, int TmpProjId = -1)
		{
			string[] SeqParseRows = null;
			string[] SeqParseOut = null;
			string[] SeqParseIn = null;

			if (SeqParsename != "")
			{
				// Each entry must contain a colon, because pom[1] is read unconditionally.
				// Everything after a second colon is dropped.
				SeqParseRows = SeqParsename.Split('\\');
				SeqParseOut = new string[SeqParseRows.Length];
				SeqParseIn = new string[SeqParseRows.Length];
				for (int i = 0; i < SeqParseRows.Length; i++)
				{
					string[] pom = SeqParseRows[i].Split(':');
					SeqParseIn[i] = pom[0];
					SeqParseOut[i] = pom[1];
				}
			}

			// Looks up the folder whose Path equals tvFullPath exactly, then asks the kernel for
			// that folder's sequence name. When nothing matches, the path becomes "", which splits
			// into a single empty segment and yields an empty result.
			if (getObjectSeqName && TmpProjId != -1)
			{
				string desc = "";
				DataTable dt = new DataTable();
				ArchiDMSNET_Class.kernel.GetDocPaths(ref desc, ref dt, TmpProjId, 2);
				string folderId = "";

				for (int i = 0; i < dt.Rows.Count; i++)
				{
					if (dt.Rows[i]["Path"].ToString() == tvFullPath)
					{
						folderId = dt.Rows[i]["PathID"].ToString();
						break;
					}
				}

				if (folderId != "")
				{
					int zaktualizowanych = 0;
					tvFullPath = ArchiDMSNET_Class.kernel.GetObjectSeqName(ref desc, ref zaktualizowanych, 0, folderId, "\\");
				}
				else
				{
					tvFullPath = "";
				}
			}

			// String.Split always returns at least one element, so the tab.Length > 0 checks below
			// always pass.
			string[] tab = tvFullPath.Split('\\');

			bool desc2 = false;
			if (Pozycja.StartsWith("-"))
				desc2 = true;
			int valueRoot = 0;
			string wyn2Out = string.Empty;

			// Negative position: valueRoot = Length - n keeps the last n segments, and n at or
			// above the segment count keeps all of them. With A\B\C and "-2", valueRoot is 1,
			// giving B, sep1, C. With "-1", only C is kept.
			if (desc2)
			{
				int valuePos = Convert.ToInt32(Pozycja.Substring(1));

				if (tab.Length > 0)
				{
					valueRoot = 0;
					if (valuePos == 1)
						valueRoot = tab.Length - 1;
					else
						if (valuePos == tab.Length - 1)
							valueRoot = 1;
						else
							if (valuePos == tab.Length)
								valueRoot = 0;
							else
								if (valuePos < tab.Length)
									valueRoot = tab.Length - valuePos;

					for (int i = valueRoot; i < tab.Length; i++)
					{

						// The separator is added only once some non-blank text has been collected,
						// so leading blank segments do not produce leading separators.
						if (wyn2Out.Trim() != "")
							wyn2Out = wyn2Out + sep1 + tab[i];
						else
							wyn2Out = tab[i];
					}
				}
			}
			else
			{
				int valuePos;

				// Positive position: the first n segments are skipped, and n beyond the count
				// yields "". With A\B\C, "1" gives B, sep1, C and "2" gives C. Convert.ToInt32
				// throws on non-numeric text.
				if (Pozycja.StartsWith("+"))
					valuePos = Convert.ToInt32(Pozycja.Substring(1));
				else
					valuePos = Convert.ToInt32(Pozycja);

				if (tab.Length > 0)
				{
					if (valuePos > tab.Length)
						valueRoot = tab.Length;
					else
						if (valuePos <= tab.Length)
							valueRoot = valuePos;

					for (int i = valueRoot; i < tab.Length; i++)
					{

						if (wyn2Out.Trim() != "")
							wyn2Out = wyn2Out + sep1 + tab[i];
						else
							wyn2Out = tab[i];
					}
				}
			}

			// The replacements apply only when the object sequence name was not requested. The
			// Contains test is case-insensitive like the replacement, but SeqParseIn is used as a
			// regex pattern, so characters such as . or ( act as regex syntax.
			if (SeqParsename != "")
				if (!getObjectSeqName)
					for (int i = 0; i < SeqParseIn.Length; i++)
					{
						if (wyn2Out.ToUpper().IndexOf(SeqParseIn[i].ToUpper(), 0) != -1)
						{
							wyn2Out = Regex.Replace(wyn2Out, SeqParseIn[i], SeqParseOut[i], RegexOptions.IgnoreCase);
						}
					}

			return wyn2Out;
		}

		/// <summary>
		/// Produces the next name from sequence Sequence_ID inside a ReadCommitted transaction. It
		/// builds a format string, lets the kernel fill in the counter, rolls back on an error text
		/// and otherwise commits. Cases use the classes path without a project id, so the object
		/// sequence lookup in GetProjectNames is skipped for them; other types use the projects
		/// path and project_id.
		/// </summary>
		public static string GenerateNamefromGenerator(int Sequence_ID, Object_Type objType, string tvClassesFullPath, string tvProjectsFullPath, int project_id = -1)
		{
			Cursor.Current = Cursors.WaitCursor;

			kernel.StartTrans(IsolationLevel.ReadCommitted);

			string format;

			string desc = string.Empty;
			DataTable dt = new DataTable();
			kernel.getSequence(ref desc, ref dt, Sequence_ID);
			// SeqType 0 takes FormatString unchanged. Other types assemble prefix, Sep1, folder
			// names, Sep2, a %<Dlugosc>d counter placeholder and a suffix. For example, prefix KP,
			// Sep1 "-", folder names B-C, Sep2 "/", length 4 and an empty suffix give KP-B-C/%4d.
			if (Convert.ToInt32(dt.Rows[0]["SeqType"]) == 0)
			{
				format = dt.Rows[0]["FormatString"].ToString();
			}
			else
			{
				bool getObjSeqName;

				if (Convert.ToInt32(dt.Rows[0]["UseObjectSeq"]) != 0) getObjSeqName = true;
				else getObjSeqName = false;

				string dirNames;
				if (objType == Object_Type.sprawa)
				{
					if (dt.Rows[0]["SeqParsename"] == null)
						dirNames = GetProjectNames(dt.Rows[0]["Pozycja"].ToString(), dt.Rows[0]["Sep1"].ToString(), "",
								 tvClassesFullPath, getObjSeqName);
					else
						dirNames = GetProjectNames(dt.Rows[0]["Pozycja"].ToString(), dt.Rows[0]["Sep1"].ToString(), dt.Rows[0]["SeqParsename"].ToString(),
								 tvClassesFullPath, getObjSeqName);

				}
				else
				{
					if (dt.Rows[0]["SeqParsename"] == null)
						dirNames = GetProjectNames(dt.Rows[0]["Pozycja"].ToString(), dt.Rows[0]["Sep1"].ToString(), "", tvProjectsFullPath, getObjSeqName, project_id);
					else
						dirNames = GetProjectNames(dt.Rows[0]["Pozycja"].ToString(), dt.Rows[0]["Sep1"].ToString(), dt.Rows[0]["SeqParsename"].ToString(), tvProjectsFullPath, getObjSeqName, project_id);
				}
				// When the folder part is empty, the separators are left out as well; when the
				// prefix is empty, Sep1 is dropped and the folder names start the format.
				if (dirNames == "")
					format = dt.Rows[0]["Przedrostek"].ToString() + "%" + dt.Rows[0]["Dlugosc"].ToString() + "d" + dt.Rows[0]["Zarostek"].ToString();
				else
					if (dt.Rows[0]["Przedrostek"].ToString() == "")
						format = dirNames + dt.Rows[0]["Sep2"].ToString() + "%" + dt.Rows[0]["Dlugosc"].ToString() + "d" + dt.Rows[0]["Zarostek"].ToString();
					else
						format = dt.Rows[0]["Przedrostek"].ToString() + dt.Rows[0]["Sep1"].ToString() + dirNames + dt.Rows[0]["Sep2"].ToString() + "%" + dt.Rows[0]["Dlugosc"].ToString() + "d" + dt.Rows[0]["Zarostek"].ToString();
			}

			int zaktualizowanych = 0;

			// substytucja daty
			format = format.Replace("%yyd", kernel.GetSerwerDate(ref zaktualizowanych).Year.ToString().Substring(2));

			string docName = "";

			if (objType == Object_Type.dokument)
			{
				// Documents pass "1" as the last argument and other object types pass "".
				// Increment and Seed come from the same sequence row.
				docName = kernel.GenerateNameFromFormatS(ref desc, format, dt.Rows[0]["Increment"].ToString(), dt.Rows[0]["Seed"].ToString(), "1");
			}
			else
			{
				docName = kernel.GenerateNameFromFormatS(ref desc, format, dt.Rows[0]["Increment"].ToString(), dt.Rows[0]["Seed"].ToString(), "");
			}

			// A non-empty desc means the kernel failed, so the transaction is rolled back and ""
			// is returned after the warning is shown.
			if (desc.Trim() != "")
			{
				MessageBox.Show(Global.GetMessage("wystapilProblemPrzyGenerowaniuNazwy"), Global.GetMessage("ostrzezenie"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				kernel.RollbackTrans();
				Cursor.Current = Cursors.Default;
				return "";
			}

			// An overlong name is cut so that base, dot and extension fit kernel.DocMaxLen. With a
			// limit of 10, ABCDEFGHIJKL.pdf keeps 10 - 3 - 1 = 6 characters, giving ABCDEF.pdf.
			if (docName.Length > kernel.DocMaxLen)
			{
				MessageBox.Show(Global.GetMessage("nazwaPlikuJestZaDluga") + "\n" + Global.GetMessage("przycietoNazweDokumentu"),
					 Global.GetMessage("ostrzezenie"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				string doc_ext = getDocExt(docName);
				docName = docName.Substring(0, kernel.DocMaxLen - doc_ext.Length - 1) + (doc_ext != "" ? "." + doc_ext : "");
			}
			kernel.CommitTrans();
			Cursor.Current = Cursors.Default;
			return docName;
		}



		/// <summary>
		/// Returns the text after the last dot, so a.b.txt gives txt and a name without a dot gives
		/// "".
		/// </summary>
		public static string getDocExt(string Name)
		{
			int dotind = Name.LastIndexOf(".");
			if (dotind == -1) return "";
			return Name.Substring(dotind + 1);

		}


		/// <summary>
		/// Builds a localization XML from the form's current texts and stores it on the server
		/// under the form's type name. It also stores an empty messages entry under the name with
		/// "_msg" appended. The document shape is localization &gt; controls &gt; wiersz rows, and
		/// GetXML fills the rows.
		/// </summary>
		public static void GenerateXML(Form form)
		{
			string desc = string.Empty;

			SaveFileDialog sd = new SaveFileDialog();
			sd.Filter = "Pliki xml | *.xml";
			sd.FilterIndex = 1;

			sd.FileName = form.GetType().Name + ".xml";

			XmlDocument xmlDoc = new XmlDocument();

			XmlElement xmlDocElem = xmlDoc.CreateElement("localization");
			xmlDoc.AppendChild(xmlDocElem);

			XmlElement ctrlElem = xmlDoc.CreateElement("controls");
			xmlDocElem.AppendChild(ctrlElem);

			GetXML(form, ref xmlDoc, ref ctrlElem);

			desc = "";
			kernel.SetLocalization_XML(ref desc, form.GetType().Name, xmlDoc.InnerXml);

			kernel.SetLocalization_XML(ref desc, form.GetType().Name + "_msg", "");
		}

		/// <summary>
		/// Walks the control tree depth-first, adding one wiersz row per translatable text. Each
		/// row holds an identyfikator plus tekst_0 to tekst_{n-1}, where n is the number of loaded
		/// languages, all set to the current text. Matching uses the exact runtime type name, so
		/// subclasses with other names are skipped. ReadXml must build keys the same way for texts
		/// to be found again.
		/// </summary>
		public static void GetXML(Control c, ref XmlDocument xmlDoc, ref XmlElement ctrlElem)
		{
			// Only a control whose direct base type is named Form or DockContent gets a row, and
			// it is keyed by its type name rather than its Name.
			if (c.GetType().BaseType.Name.ToLower() == "form" || c.GetType().BaseType.Name.ToLower() == "dockcontent")
			{
				XmlElement wiersz = xmlDoc.CreateElement("wiersz");
				XmlElement id = xmlDoc.CreateElement("identyfikator");
				id.InnerXml = c.GetType().Name;
				wiersz.AppendChild(id);

				for (int i = 0; i < LangTypes.Count; i++)
				{
					XmlElement tekst = xmlDoc.CreateElement("tekst_" + i);
					tekst.InnerText = c.Text;
					wiersz.AppendChild(tekst);
				}

				ctrlElem.AppendChild(wiersz);
			}

			for (int i = 0, n = c.Controls.Count; i < n; ++i)
			{
				// The control named btnGen is not written.
				if (c.Controls[i].GetType().Name.ToLower() == "button" && c.Controls[i].Name != "btnGen")
				{
					XmlElement wiersz = xmlDoc.CreateElement("wiersz");
					XmlElement id = xmlDoc.CreateElement("identyfikator");
					id.InnerXml = ((Button)c.Controls[i]).Name;
					wiersz.AppendChild(id);

					for (int j = 0; j < LangTypes.Count; j++)
					{
						XmlElement tekst = xmlDoc.CreateElement("tekst_" + j);
						tekst.InnerText = c.Controls[i].Text;
						wiersz.AppendChild(tekst);
					}

					ctrlElem.AppendChild(wiersz);
				}

				if (c.Controls[i].GetType().Name.ToLower() == "label")
				{
					XmlElement wiersz = xmlDoc.CreateElement("wiersz");
					XmlElement id = xmlDoc.CreateElement("identyfikator");
					id.InnerXml = c.Controls[i].Name;
					wiersz.AppendChild(id);

					for (int j = 0; j < LangTypes.Count; ++j)
					{
						XmlElement tekst = xmlDoc.CreateElement("tekst_" + j);
						tekst.InnerText = c.Controls[i].Text;
						wiersz.AppendChild(tekst);
					}

					ctrlElem.AppendChild(wiersz);
				}

				if (c.Controls[i].GetType().Name.ToLower() == "checkbox")
				{
					XmlElement wiersz = xmlDoc.CreateElement("wiersz");
					XmlElement id = xmlDoc.CreateElement("identyfikator");
					id.InnerXml = c.Controls[i].Name;
					wiersz.AppendChild(id);

					for (int j = 0; j < LangTypes.Count; ++j)
					{
						XmlElement tekst = xmlDoc.CreateElement("tekst_" + j);
						tekst.InnerText = c.Controls[i].Text;
						wiersz.AppendChild(tekst);
					}

					ctrlElem.AppendChild(wiersz);
				}

				if (c.Controls[i].GetType().Name.ToLower() == "radiobutton")
				{
					XmlElement wiersz = xmlDoc.CreateElement("wiersz");
					XmlElement id = xmlDoc.CreateElement("identyfikator");
					id.InnerXml = c.Controls[i].Name;
					wiersz.AppendChild(id);

					for (int j = 0; j < LangTypes.Count; ++j)
					{
						XmlElement tekst = xmlDoc.CreateElement("tekst_" + j);
						tekst.InnerText = c.Controls[i].Text;
						wiersz.AppendChild(tekst);
					}

					ctrlElem.AppendChild(wiersz);
				}

				if (c.Controls[i].GetType().Name.ToLower() == "groupbox")
				{
					XmlElement wiersz = xmlDoc.CreateElement("wiersz");
					XmlElement id = xmlDoc.CreateElement("identyfikator");
					id.InnerXml = c.Controls[i].Name;
					wiersz.AppendChild(id);

					for (int j = 0; j < LangTypes.Count; ++j)
					{
						XmlElement tekst = xmlDoc.CreateElement("tekst_" + j);
						tekst.InnerText = c.Controls[i].Text;
						wiersz.AppendChild(tekst);
					}

					ctrlElem.AppendChild(wiersz);
				}

				// List and grid columns and tab pages are keyed as control name, a colon, then the
				// column or page name. List view headers containing "<" are left out.
				if (c.Controls[i].GetType().Name.ToLower() == "listview")
				{
					for (int j = 0; j < ((ListView)c.Controls[i]).Columns.Count; j++)
					{
						if (!((ListView)c.Controls[i]).Columns[j].Text.Contains("<"))
						{
							XmlElement wiersz = xmlDoc.CreateElement("wiersz");
							XmlElement id = xmlDoc.CreateElement("identyfikator");
							id.InnerXml = c.Controls[i].Name + ":" + ((ListView)c.Controls[i]).Columns[j].Name;
							wiersz.AppendChild(id);

							for (int k = 0; k < LangTypes.Count; ++k)
							{
								XmlElement tekst = xmlDoc.CreateElement("tekst_" + k);
								tekst.InnerText = ((ListView)c.Controls[i]).Columns[j].Text;
								wiersz.AppendChild(tekst);
							}

							ctrlElem.AppendChild(wiersz);
						}
					}
				}

				if (c.Controls[i].GetType().Name.ToLower() == "datagridview")
				{
					for (int ij = 0; ij < ((DataGridView)c.Controls[i]).Columns.Count; ij++)
					{
						XmlElement wiersz = xmlDoc.CreateElement("wiersz");
						XmlElement id = xmlDoc.CreateElement("identyfikator");
						id.InnerXml = c.Controls[i].Name + ":" + ((DataGridView)c.Controls[i]).Columns[ij].Name;
						wiersz.AppendChild(id);

						for (int k = 0; k < LangTypes.Count; ++k)
						{
							XmlElement tekst = xmlDoc.CreateElement("tekst_" + k);
							tekst.InnerText = ((DataGridView)c.Controls[i]).Columns[ij].HeaderText;
							wiersz.AppendChild(tekst);
						}

						ctrlElem.AppendChild(wiersz);
					}
				}

				if (c.Controls[i].GetType().Name.ToLower() == "tabcontrol")
				{
					for (int tabCount = c.Controls[i].Controls.Count, ib = 0; ib < tabCount; ib++)
					{
						XmlElement wiersz = xmlDoc.CreateElement("wiersz");
						XmlElement id = xmlDoc.CreateElement("identyfikator");
						id.InnerXml = c.Controls[i].Name + ":" + c.Controls[i].Controls[ib].Name;
						wiersz.AppendChild(id);

						for (int j = 0; j < LangTypes.Count; ++j)
						{
							XmlElement tekst = xmlDoc.CreateElement("tekst_" + j);
							tekst.InnerText = c.Controls[i].Controls[ib].Text;
							wiersz.AppendChild(tekst);
						}

						ctrlElem.AppendChild(wiersz);
					}
				}
				// Recursion reaches every nested control, including the pages of a tab control,
				// which were also written above as composite rows.
				GetXML(c.Controls[i], ref xmlDoc, ref ctrlElem);
			}
		}

		/// <summary>
		/// Applies the stored texts for the current language to a form. When no XML is stored yet,
		/// it generates and saves one from the form's current texts and applies nothing. Load or
		/// parse errors are shown in a message box and leave the texts as designed.
		/// </summary>
		public static void ReadControlsTextsFromXml(Form form)
		{
			XmlDocument xmlDoc = new XmlDocument();

			try
			{
				string desc = string.Empty;
				DataTable dt = null;
				string xml = kernel.GetLocalization_XML(ref desc, ref dt, form.GetType().Name);
				if (xml == "")
				{
					GenerateXML(form);
					return;
				}
				xmlDoc.LoadXml(xml);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Global.GetMessage("blad"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			XmlNodeList xmlNodes = xmlDoc.GetElementsByTagName("wiersz");

			int lang = ArchiDMSNET_Class.language_id;

			Dictionary<string, string> rowsDict = new Dictionary<string, string>();

			// The text comes from tekst_<language_id> and falls back to tekst_0 when that element
			// is missing or empty; a row with neither is skipped. A repeated identifyikator value
			// makes Add throw, and that error is not caught here.
			foreach (XmlNode rw in xmlNodes)
			{
				if (rw.SelectSingleNode("tekst_" + lang) != null && rw.SelectSingleNode("tekst_" + lang).InnerText != "")
				{
					rowsDict.Add(rw.SelectSingleNode("identyfikator").InnerXml, rw.SelectSingleNode("tekst_" + lang).InnerText);
				}
				else if(rw.SelectSingleNode("tekst_0") != null && rw.SelectSingleNode("tekst_0").InnerText!="")
				{
					rowsDict.Add(rw.SelectSingleNode("identyfikator").InnerXml, rw.SelectSingleNode("tekst_0").InnerText);
				}
			}

			ReadXml(form, rowsDict);
		}

		/// <summary>
		/// Mirror of GetXML: it builds the same keys for the same control types and sets Text or
		/// HeaderText only where the dictionary holds a key, so controls without a stored text keep
		/// their designed text.
		/// </summary>
		public static void ReadXml(Control c, Dictionary<string, string> rowsDict)
		{
			if (c.GetType().BaseType.Name.ToLower() == "form" || c.GetType().BaseType.Name.ToLower() == "dockcontent")
			{
				if (rowsDict.ContainsKey(c.GetType().Name)) c.Text = rowsDict[c.GetType().Name];
			}

			for (int i = 0, n = c.Controls.Count; i < n; ++i)
			{
				if (c.Controls[i].GetType().Name.ToLower() == "button" && rowsDict.ContainsKey(c.Controls[i].Name))
				{
					c.Controls[i].Text = rowsDict[c.Controls[i].Name];
				}

				if (c.Controls[i].GetType().Name.ToLower() == "label" && rowsDict.ContainsKey(c.Controls[i].Name))
				{
					c.Controls[i].Text = rowsDict[c.Controls[i].Name];
				}

				if (c.Controls[i].GetType().Name.ToLower() == "checkbox" && rowsDict.ContainsKey(c.Controls[i].Name))
				{
					c.Controls[i].Text = rowsDict[c.Controls[i].Name];
				}

				if (c.Controls[i].GetType().Name.ToLower() == "radiobutton" && rowsDict.ContainsKey(c.Controls[i].Name))
				{
					c.Controls[i].Text = rowsDict[c.Controls[i].Name];
				}

				if (c.Controls[i].GetType().Name.ToLower() == "groupbox" && rowsDict.ContainsKey(c.Controls[i].Name))
				{
					c.Controls[i].Text = rowsDict[c.Controls[i].Name];
				}

				if (c.Controls[i].GetType().Name.ToLower() == "listview")
				{
					for (int ij = 0; ij < ((ListView)c.Controls[i]).Columns.Count; ij++)
					{
						if (rowsDict.ContainsKey(c.Controls[i].Name + ":" + ((ListView)c.Controls[i]).Columns[ij].Name))
						{
							((ListView)c.Controls[i]).Columns[ij].Text = rowsDict[c.Controls[i].Name + ":" + ((ListView)c.Controls[i]).Columns[ij].Name];
						}
					}
				}

				if (c.Controls[i].GetType().Name.ToLower() == "datagridview")
				{
					for (int ij = 0; ij < ((DataGridView)c.Controls[i]).Columns.Count; ij++)
					{
						if (rowsDict.ContainsKey(c.Controls[i].Name + ":" + ((DataGridView)c.Controls[i]).Columns[ij].Name))
						{
							((DataGridView)c.Controls[i]).Columns[ij].HeaderText = rowsDict[c.Controls[i].Name + ":" + ((DataGridView)c.Controls[i]).Columns[ij].Name];
						}
					}
				}

				if (c.Controls[i].GetType().Name.ToLower() == "tabcontrol")
				{
					for (int tabCount = c.Controls[i].Controls.Count, ib = 0; ib < tabCount; ib++)
					{
						if (rowsDict.ContainsKey(c.Controls[i].Name + ":" + c.Controls[i].Controls[ib].Name))
						{
							c.Controls[i].Controls[ib].Text = rowsDict[c.Controls[i].Name + ":" + c.Controls[i].Controls[ib].Name];
						}
					}
				}

				ReadXml(c.Controls[i], rowsDict);
			}
		}

		/// <summary>
		/// Returns the loaded message for id, or id itself when none is loaded. The id is escaped
		/// before lookup because LoadMessages stores identifiers as InnerXml, where &amp; appears
		/// as &amp;amp;. The result is then unescaped. For example, "Save &amp; close" is looked up
		/// as "Save &amp;amp; close".
		/// </summary>
		public static string GetMessage(string id)
		{
			string retVal = id;

			// dla escape control strings
			if (id.Contains("&"))
				id = id.Replace("&", "&amp;");

			if (msgDict.ContainsKey(id))
				retVal = msgDict[id];

			//pod escape (ponieważ wcześniej może być użyty &amp w escape control string
			retVal = retVal.Replace("&lt;", "<");
			retVal = retVal.Replace("&gt;", ">");
			// &amp; is replaced last so that text such as &amp;lt; becomes &lt; and is not turned
			// into <.
			retVal = retVal.Replace("&amp;", "&");

			return retVal;
		}

		/// <summary>
		/// Adds the messages of "&lt;form type name&gt;_msg" to the shared dictionary in the
		/// current language, falling back to tekst_0. An identifier that is already loaded, from
		/// this form or an earlier one, keeps its first text. A missing or unreadable entry is
		/// reported in a message box and nothing is added.
		/// </summary>
		public static void LoadMessages(Form form)
		{
			XmlDocument xmlDoc = new XmlDocument();

			try
			{
				string desc = string.Empty;
				DataTable dt = null;
				string xml = kernel.GetLocalization_XML(ref desc, ref dt, form.GetType().Name + "_msg");
				if (xml == "")
				{
					MessageBox.Show("Brak klucza: " + form.GetType().Name + "_msg", GetMessage("blad"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				xmlDoc.LoadXml(xml);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, GetMessage("blad"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			XmlNodeList xmlNodes = xmlDoc.GetElementsByTagName("message");

			int lang = ArchiDMSNET_Class.language_id;

			foreach (XmlNode rw in xmlNodes)
			{
				if (rw.SelectSingleNode("identyfikator") != null && !msgDict.ContainsKey(rw.SelectSingleNode("identyfikator").InnerXml))
				{
					// The fallback requires a tekst_0 element; without one, SelectSingleNode
					// returns null and reading InnerXml throws.
					if (rw.SelectSingleNode("tekst_" + lang) != null && rw.SelectSingleNode("tekst_" + lang).InnerXml != "")
						msgDict.Add(rw.SelectSingleNode("identyfikator").InnerXml, rw.SelectSingleNode("tekst_" + lang).InnerXml);
					else
						msgDict.Add(rw.SelectSingleNode("identyfikator").InnerXml, rw.SelectSingleNode("tekst_0").InnerXml);
				}
			}
		}

		/// <summary>
		/// Builds a paper name from the project path and a counter. The first two path segments are
		/// replaced by "01-" plus the database name, later segments are appended with "-" except
		/// those named ARCHIWUM in any case, and a three-digit counter is added. For example, the
		/// path Root\Sub\Proj\ARCHIWUM\X with count 7 gives 01-&lt;db&gt;-Proj-X-007.
		/// </summary>
		public static void GetPaperName(ref string tmpPaperName,string projectFullPath,int DBdocCount)
		{
			string[] dirs = projectFullPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
			if (dirs.Length > 0)
			{
				for (int i = 0; i < dirs.Length; i++)
				{
					// Segments 0 and 1 both reset the name, so whatever segment 1 holds never
					// appears in the result.
					if (i == 0 || i == 1)
					{
						tmpPaperName = "01-" + kernel.DataBaseName;
					}
					else
					{
                        if (tmpPaperName.Trim() != "")
                        {
                            if (dirs[i].ToUpper() != "ARCHIWUM")
                                tmpPaperName = tmpPaperName + "-" + dirs[i];
                        }
                        else
                        {
                            if (dirs[i].ToUpper() != "ARCHIWUM")
                                tmpPaperName = dirs[i];
                        }
					}
				}
			}
			else
			{
				tmpPaperName = "01-" + kernel.DataBaseName;
			}

			// A negative count is treated as 0. Values below 10 get two leading zeros and values
			// below 100 get one, so 7 gives 007 and 42 gives 042; 1234 stays 1234.
			int dlug = 0;
			if (DBdocCount >= 0) dlug = Convert.ToInt32(DBdocCount);

			string strdlug = "";
			if (dlug < 10)
				strdlug = "00" + dlug;
			else
				if (dlug < 100)
					strdlug = "0" + dlug;
				else
					strdlug = dlug.ToString();

			if (tmpPaperName.Trim() != "")
                tmpPaperName = tmpPaperName + "-" + strdlug;
			else
                tmpPaperName = strdlug;

			// This check uses Global.DocMaxLen rather than kernel.DocMaxLen. FileInfo.Extension
			// supplies the text from the last dot, so with a limit of 8, AB-CDEF-012.x keeps
			// AB-CDE plus .x.
			if (tmpPaperName.Length > DocMaxLen)
			{
				MessageBox.Show(GetMessage("nazwaPlikuJestZaDluga") + "\r\n" + GetMessage("przycietoNazweDokumentu"),
					 GetMessage("ostrzezenie"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				FileInfo fileInf = new FileInfo(tmpPaperName);
				string ext = fileInf.Extension;
				tmpPaperName = tmpPaperName.Substring(0, DocMaxLen - ext.Length) + ext;
			}

		}

		/// <summary>
		/// Checks a cell value against a type code and returns the normalized text in outValue.
		/// Code 0 is plain text, 1 an integer, 2 a float with "," as the decimal separator, and 3 a
		/// date written as yyyy-MM-dd. An empty value is always valid, and an unknown code returns
		/// false with outValue unchanged.
		/// </summary>
		public static bool ValidateValueOfCurrentRow(string value, out string outValue ,int type)
		{

            // Builds a writable copy of the current culture so the decimal separator can be set to
            // "," without changing the thread's culture. For example, 3,5 parses as 3.5 and prints
            // back as 3,5.
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(System.Threading.Thread.CurrentThread.CurrentCulture.Name);
            culture.NumberFormat.NumberDecimalSeparator = ",";

			bool valid = false;
			outValue = value;
			if (value == "")
				return true;
			switch (type)
			{
				case 0:
					outValue = value;
					return true;
				case 1:
					int iValue;
					valid = int.TryParse(value, NumberStyles.Integer, culture, out iValue);
					// On a failed parse, TryParse leaves zero or the default date, so outValue
					// becomes "0" or 0001-01-01 while the method returns false.
					outValue = iValue.ToString(culture);
					break;
				case 2:
					float fValue;
					valid = float.TryParse(value, NumberStyles.Float, culture, out fValue);
					outValue = fValue.ToString(culture);
					break;
				case 3:
					DateTime dValue;
                    valid = DateTime.TryParse(value, culture, DateTimeStyles.None, out dValue);
					outValue = dValue.ToString("yyyy-MM-dd");

					break;
				default:
					break;
			}

			return valid;
		}

		/// <summary>
		/// Loads the current user's row and sets UserPrivs, licenceType and NumIlZD. Any result
		/// other than exactly one row fills desc with an error text and returns false.
		/// </summary>
		public static bool GetUserData(ref string desc)
		{
			DataTable dt = null;
			kernel.Getuserdata(ref desc, ref dt, 0);
			if (desc != "") return false;

			if (dt.Rows.Count == 1)
			{
				Global.UserPrivs = Convert.ToInt32(dt.Rows[0]["UserAppPrivs"]);
				// The licence type is taken from the EmailPwd column: DBNull, empty or "C" gives
				// "C", and any other value is stored trimmed.
				if (Convert.IsDBNull(dt.Rows[0]["EmailPwd"]) || dt.Rows[0]["EmailPwd"].ToString() == "" || dt.Rows[0]["EmailPwd"].ToString() == "C") Global.licenceType = "C";
				else Global.licenceType = dt.Rows[0]["EmailPwd"].ToString().Trim();
				// Type "B" caps privileges at 24, so a stored 31 becomes 24 and a stored 20 stays
				// 20.
				if (Global.licenceType.ToUpper() == "B" && Global.UserPrivs > 24)
					Global.UserPrivs = 24;

				Global.NumIlZD = Convert.ToInt32(dt.Rows[0]["NumIlZD"]);

				return true;
			}
			else
			{
				desc = "Błąd podczas pobierania danych użytkownika.";
				return false;
			}
		}
	}
}
