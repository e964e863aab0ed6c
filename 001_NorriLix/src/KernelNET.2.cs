/*
 * Wraps a set of stored-procedure calls on one shared command object, myCommand, covering
 * document-event reports, object-tree lookups, blob and file-name lookups, document creation and
 * approval-path enumerations. Most methods follow the same sequence: call Reconnect, clear the
 * shared parameter list, set CommandText and CommandType, add parameters, then either fill a table
 * through a SqlDataAdapter or run ExecuteNonQuery and read RETURN_VALUE. All methods reuse
 * myCommand, so calls must not overlap: each one overwrites the text, parameters and possibly the
 * Transaction left by the previous call. Exceptions from the database call itself are caught,
 * their message goes into the ref desc or error string, and a sentinel such as false, -1, 0 or an
 * empty string is returned.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;


namespace NorriLix
{
	public partial class KernelNET
	{
		#region DocEvents...
		/// <summary>
		/// Fills the caller's DataSet in place rather than replacing it, so rows are added to
		/// whatever ds already holds. Unlike the other methods, this one sets desc to "" on
		/// success, so an empty desc means the fill succeeded.
		/// </summary>
		public void RaportDocEvents(ref string desc,ref DataSet ds,int OpType,bool OnlyLast,DateTime? DateMin,DateTime? DateMax)
		{
			myCommand.Parameters.Clear();
			// The adapter keeps a reference to myCommand rather than a copy, so the CommandText
			// and parameters set after this line are the ones it runs.
			SqlDataAdapter da=new SqlDataAdapter(myCommand);
			// Renames the first result set from the default "Table" to "RaportDocEvents", so
			// callers find the rows under that table name in ds.
			da.TableMappings.Add("Table", "RaportDocEvents");
			myCommand.CommandText="[RaportDocEvents]";
			myCommand.CommandType=CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE",SqlDbType.Int 					).Direction = ParameterDirection.ReturnValue; 
			myCommand.Parameters.Add("@OpType"		,SqlDbType.Int					).Value= OpType;
			myCommand.Parameters.Add("@OnlyLast"	,SqlDbType.Bit 					).Value= OnlyLast;
			// The date bounds are added only when they are supplied. A null bound leaves the
			// parameter out entirely rather than sending DBNull.
			if(DateMin!=null)
				myCommand.Parameters.Add("@DateMin"	,SqlDbType.DateTime				).Value= DateMin;
			if(DateMax!=null)
				myCommand.Parameters.Add("@DateMax"	,SqlDbType.DateTime				).Value= DateMax;
			try 
			{
				da.Fill(ds);
			} 
			catch(Exception ee) 
			{
				// The early return leaves desc holding the error text. The reset to "" below runs
				// only on success.
				desc=ee.Message; 
				return; 
			}
			desc="";
		}
		#endregion

		#region Funkcje do testów...
		/// <summary>
		/// Returns true with dt filled, or false with desc set. On failure, dt still refers to the
		/// new, empty table created here.
		/// </summary>
		public bool EnumObjPaths(ref string desc,ref DataTable dt,int object_Id)
		{
			Reconnect();
			// Replaces the caller's table reference, so a table passed in is never modified. The
			// caller always gets a fresh table.
			dt = new DataTable();

			myCommand.Parameters.Clear();
			SqlDataAdapter da=new SqlDataAdapter(myCommand);
			myCommand.CommandText="spCXDB_enumObjPaths";
			myCommand.CommandType=CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE",SqlDbType.Int 					).Direction = ParameterDirection.ReturnValue; 
			myCommand.Parameters.Add("@Object_ID",SqlDbType.Int,4					).Value=object_Id;
			try 
			{
				da.Fill(dt);
			} 
			catch(Exception ee) 
			{ 
				desc=ee.Message; 
				return false; 
			}
			return true;
		}


		/// <summary>
		/// Sends the current user id from the usrID field along with the object and language, so
		/// the result depends on which user is logged in.
		/// </summary>
		public bool EnumObjChildren_2(ref string desc,ref DataTable dt,int ProjObject_ID,int Language_id)
		{
			Reconnect();
			dt = new DataTable();

			myCommand.Parameters.Clear();
			SqlDataAdapter da=new SqlDataAdapter(myCommand);
			myCommand.CommandText="spCXDB_enumObjChildren_2"; 
			myCommand.CommandType=CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE",SqlDbType.Int 					).Direction = ParameterDirection.ReturnValue; 
			myCommand.Parameters.Add("@User_Id",SqlDbType.Int						).Value=usrID;
			myCommand.Parameters.Add("@ProjObject_ID",SqlDbType.Int,4				).Value=ProjObject_ID;
			myCommand.Parameters.Add("@Language_id",SqlDbType.Int,4					).Value=Language_id;
			try 
			{
				da.Fill(dt);
			} 
			catch(Exception ee) 
			{ 
				desc=ee.Message; 
				return false; 
			}
			return true;
		}
		#endregion

		#region FilesCalls...
		public int GetBlobID(ref string error,ref string Ext,int Doc_ID,string Rev="",int Wersja=-1
			, int DMSType = 0, int CM=0
			, bool WithTrans=false)
		{
			Reconnect();
			DataTable ds = new DataTable();
			
			// Sets the connection explicitly before the command runs, unlike most other methods
			// here, which rely on the connection already on myCommand.
			myCommand.Connection=sqlConnection;
			myCommand.CommandText = "spcxdb_GetBlobID";
			myCommand.Parameters.Clear();
			myCommand.CommandType = CommandType.StoredProcedure;

			myCommand.Parameters.Add("@Object_ID"	,SqlDbType.Int

				).Value=Doc_ID;
			myCommand.Parameters.Add("@Rev"			,SqlDbType.VarChar,255

				).Value = Rev;
			myCommand.Parameters.Add("@Ver"			,SqlDbType.Int

				).Value = Wersja;
			myCommand.Parameters.Add("@DMSType"		,SqlDbType.Int

				).Value = DMSType;
			myCommand.Parameters.Add("@CM"			,SqlDbType.Int

				).Value = CM;

			// Attaches the open transaction only when the caller asks for it and one exists. This
			// method only assigns it, so when the condition is false, myCommand keeps whatever
			// Transaction it already had.
			if (WithTrans == true && sqlTransaction != null)
			{
				myCommand.Transaction = sqlTransaction;
			}

			SqlDataAdapter da = new SqlDataAdapter(myCommand);
			try 
			{
				da.Fill(ds);
			} 
			catch(SqlException e) 
			{
				error = e.Message;
				Ext = "";
				return 0;
			}
			catch(Exception e) 
			{
				error = e.Message;
				Ext = "";
				return 0;
			}
			if(ds.Rows.Count > 0)
			{
				if(ds.Rows[0][1] != System.DBNull.Value)
				{
					// Ext is written before the blob id is checked. If the row has an extension
					// but a NULL blob id, the code falls through and resets Ext to "" below.
					Ext= (string)ds.Rows[0][1].ToString();
				}
				if(ds.Rows[0][0] != System.DBNull.Value)
				{
					return Convert.ToInt32(ds.Rows[0][0]);
				}
			}
			// Reached when there are no rows or the blob id is NULL. In either case Ext is
			// cleared, so callers never see an extension without a blob id.
			Ext = "";
			return 0;
		}

		/// <summary>
		/// Same procedure call as the overload above, but Rev and Wersja are passed by ref and
		/// overwritten with the revision and version of the row found. Columns are read by name
		/// (docExt, revision, version, blob_id) instead of by position.
		/// </summary>
		public int GetBlobID(ref string error, ref string Ext,int Doc_ID,ref string Rev,ref int Wersja
			, int DMSType = 0, int CM = 0
			, bool WithTrans = false)
		{
			Reconnect();
			DataTable ds = new DataTable();
			
			myCommand.Connection=sqlConnection;
			myCommand.CommandText		= "spcxdb_GetBlobID";
			myCommand.Parameters.Clear();
			myCommand.CommandType = CommandType.StoredProcedure;

			myCommand.Parameters.Add("@Object_ID"	,SqlDbType.Int

				).Value=Doc_ID;
			myCommand.Parameters.Add("@Rev"			,SqlDbType.VarChar,255

				).Value = Rev;
			myCommand.Parameters.Add("@Ver"			,SqlDbType.Int

				).Value = Wersja;
			myCommand.Parameters.Add("@DMSType"		,SqlDbType.Int

				).Value = DMSType;
			myCommand.Parameters.Add("@CM"			,SqlDbType.Int

				).Value = CM;

			if (WithTrans == true && sqlTransaction != null)
			{
				myCommand.Transaction = sqlTransaction;
			}

			SqlDataAdapter da = new SqlDataAdapter(myCommand);
			try 
			{
				da.Fill(ds);
			} 
			catch(SqlException e) 
			{
				error = e.Message;
				Ext = "";
				return 0;
			}
			catch(Exception e) 
			{
				error = e.Message;
				Ext = "";
				return 0;
			}
			if(ds.Rows.Count > 0)
			{
				if(ds.Rows[0]["docExt"] != System.DBNull.Value)
				{
					Ext= (string)ds.Rows[0]["docExt"].ToString();
				}
				// Rev and Wersja are updated even when blob_id turns out to be NULL. For example,
				// a row with revision "B", version 3 and a NULL blob_id leaves Rev "B" and Wersja
				// 3, but returns 0 and clears Ext.
				if (ds.Rows[0]["revision"] != System.DBNull.Value)
				{
					Rev = (string)ds.Rows[0]["revision"].ToString();
				}
				if (ds.Rows[0]["version"] != System.DBNull.Value)
				{
					Wersja = Convert.ToInt32(ds.Rows[0]["version"]);
				}
				if (ds.Rows[0]["blob_id"] != System.DBNull.Value)
				{
					return Convert.ToInt32(ds.Rows[0]["blob_id"]);
				}

			}
			Ext = "";
			return 0;
		}

		/// <summary>
		/// Third form of the blob lookup. It reads by position: column 0 is the blob id, 1 the
		/// extension, 5 the revision and 6 the version, and the version is returned as a string.
		/// Any change to the procedure's column order must be matched here.
		/// </summary>
		public int GetBlobID(ref string error,ref string Ext, 
			ref string revision_, ref string version_, 
			int Doc_ID,string Rev="",int Wersja=-1
			, int DMSType = 0, int CM=0
			, bool WithTrans=false)
		{
			Reconnect();
			DataTable ds = new DataTable();
			
			myCommand.Connection=sqlConnection;
			myCommand.CommandText = "spcxdb_GetBlobID";
			myCommand.Parameters.Clear();
			myCommand.CommandType = CommandType.StoredProcedure;

			myCommand.Parameters.Add("@Object_ID"	,SqlDbType.Int

				).Value=Doc_ID;
			myCommand.Parameters.Add("@Rev"			,SqlDbType.VarChar,255

				).Value = Rev;
			myCommand.Parameters.Add("@Ver"			,SqlDbType.Int

				).Value = Wersja;
			myCommand.Parameters.Add("@DMSType"		,SqlDbType.Int

				).Value = DMSType;
			myCommand.Parameters.Add("@CM"			,SqlDbType.Int

				).Value = CM;

			if (WithTrans == true && sqlTransaction != null)
			{
				myCommand.Transaction = sqlTransaction;
			}

			SqlDataAdapter da = new SqlDataAdapter(myCommand);
			try 
			{
				da.Fill(ds);
			} 
			catch (SqlException e)
			{
				error = e.Message;
				Ext = "";
				return 0;
			}
			catch(Exception e) 
			{
				error = e.Message;
				Ext = "";
				return 0;
			}
			if(ds.Rows.Count > 0)
			{
				if(ds.Rows[0][1] != System.DBNull.Value)
				{
					Ext= (string)ds.Rows[0][1].ToString();
				}
				// revision_ and version_ keep their incoming values when the columns are NULL or
				// when no row comes back, because only Ext is reset on the not-found path.
				if(ds.Rows[0][5] != System.DBNull.Value)
				{
					revision_= (string)ds.Rows[0][5].ToString();
				}
				if(ds.Rows[0][6] != System.DBNull.Value)
				{
					version_ = (string)ds.Rows[0][6].ToString();
				}
				if(ds.Rows[0][0] != System.DBNull.Value)
				{
					return Convert.ToInt32(ds.Rows[0][0]);
				}

			}
			Ext = "";
			
			return 0;
		}

		public int GetLeadBlobID(ref string error, int Doc_ID
			, string Rev = "")
		{
			Reconnect();
			DataTable ds = new DataTable();
			
			myCommand.Connection = sqlConnection;
			myCommand.CommandText = "spcxdb_GetBlobID";
			myCommand.Parameters.Clear();
			myCommand.CommandType = CommandType.StoredProcedure;

			myCommand.Parameters.Add("@Object_ID"		,SqlDbType.Int
				).Value=Doc_ID;
			myCommand.Parameters.Add("@Rev"			,SqlDbType.VarChar,255
				).Value = Rev;
			
			SqlDataAdapter da = new SqlDataAdapter(myCommand);
			try 
			{
				da.Fill(ds);
			} 
			catch(SqlException e) 
			{
				error = e.Message;
				return 0;
			}
			catch(Exception e) 
			{
				error = e.Message;
				return 0;
			}
			if(ds.Rows.Count > 0)
			{
				if(ds.Rows[0][0] != System.DBNull.Value)
				{
					return Convert.ToInt32(ds.Rows[0][0]);
				}
			}
			return 0;
		}

		/// <summary>
		/// Returns column 0 of the first row as text. A NULL value becomes "" through DBNull's
		/// ToString, the same result as no rows or an error, so only desc tells an error apart.
		/// </summary>
		public string GetFileName(ref string desc, int Blob_ID)
		{
			Reconnect();
			myCommand.CommandText = "spcxdb_GetFileName";
			myCommand.Parameters.Clear();
			myCommand.CommandType = CommandType.StoredProcedure;
			myCommand.Parameters.Add("@Blob_Id"		,SqlDbType.Int).Value=Blob_ID;


			DataTable ds = new DataTable();
			SqlDataAdapter da = new SqlDataAdapter(myCommand);
			try 
			{
				da.Fill(ds);
			} 
			catch(SqlException e) 
			{ 
				desc = e.Message; 
				return "";
			}
			catch(Exception e) 
			{ 
				desc = e.Message; 
				return "";
			}
			if(ds.Rows.Count > 0)
			{
				return ds.Rows[0][0].ToString();
			}
			return "";
		}


		/// <summary>
		/// Besides the file name in column 0, this overload copies columns 1 and 2 into rewizja and
		/// wersja. Those ref values change only when a row is returned.
		/// </summary>
		public string GetFileName(ref string desc, int Blob_ID,
			ref string rewizja, ref string wersja)
		{
			Reconnect();
			myCommand.CommandText = "spcxdb_GetFileName";
			myCommand.Parameters.Clear();
			myCommand.CommandType = CommandType.StoredProcedure;
			myCommand.Parameters.Add("@Blob_Id", SqlDbType.Int).Value = Blob_ID;


			DataTable ds = new DataTable();
			SqlDataAdapter da = new SqlDataAdapter(myCommand);
			try
			{
				da.Fill(ds);
			}
			catch (SqlException e)
			{
				desc = e.Message;
				return "";
			}
			catch (Exception e)
			{
				desc = e.Message;
				return "";
			}
			if (ds.Rows.Count > 0)
			{
				rewizja = ds.Rows[0][1].ToString();
				wersja = ds.Rows[0][2].ToString();
				return ds.Rows[0][0].ToString();
			}
			return "";
		}


		/// <summary>
		/// Returns the procedure's RETURN_VALUE, or -1 with desc set if the call throws. Joins any
		/// open transaction unconditionally, without a WithTrans switch.
		/// </summary>
		public int ChangeDocumentType(ref string desc, int Object_ID, 
			byte[] TStamp, string CurrentPath)
		{
			Reconnect();
			myCommand.CommandText="spcxdb_ChangeDocumentType";
			myCommand.Parameters.Clear();
			myCommand.CommandType=CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE" ,SqlDbType.Int ).Direction = ParameterDirection.ReturnValue; 
			myCommand.Parameters.Add("@Object_ID"	,SqlDbType.Int,4		).Value=Object_ID;
			myCommand.Parameters.Add("@User_Id"		,SqlDbType.Int).Value=usrID;
			// The timestamp is InputOutput; after a successful call the value written back by the
			// procedure is copied to the caller's TStamp array.
			SqlParameter tsParam=myCommand.Parameters.Add("@TStamp"		,SqlDbType.Binary,8		);tsParam.Direction=ParameterDirection.InputOutput;tsParam.Value=TStamp;
			myCommand.Parameters.Add("@CurrentPath"	,SqlDbType.VarChar,255		).Value=CurrentPath;
			// Always sends 1, so every call from this method asks the procedure to skip its status
			// check.
			myCommand.Parameters.Add("@ommitCheckStatus"	,SqlDbType.Int,4		).Value=1;

			if(sqlTransaction!=null)
			{
				myCommand.Transaction = sqlTransaction; 
			}
			try 
			{
				myCommand.ExecuteNonQuery();
			} 
			catch(SqlException e) 
			{ 
				desc=e.Message; 
				return -1; 
			}
			catch(Exception e) 
			{ 
				desc=e.Message; 
				return -1; 
			}
			(tsParam.Value as byte[])?.CopyTo(TStamp, 0);
			// Reached only after a successful call. TStamp has already been refreshed in place, so
			// the caller can pass the same array to a later call.
			return (int)myCommand.Parameters["RETURN_VALUE"].Value;
		}

		/// <summary>
		/// Registers a blob row and returns the procedure's RETURN_VALUE, or -1 with desc set on an
		/// exception. Some parameters are added only when they carry a value, so the procedure sees
		/// them as absent rather than empty.
		/// </summary>
		public int CreateBlob(ref string desc,int Object_ID,int Version,
			string Revision,int fileSize,string Ext,bool WithTrans,int Blob_ID,int link_ID=-1)
		{
			Reconnect();
			myCommand.CommandText = "spcxdb_createblob";
			myCommand.Parameters.Clear();
			myCommand.CommandType = CommandType.StoredProcedure;
			SqlParameter par=myCommand.Parameters.Add("RETURN_VALUE"	,SqlDbType.Int			);
			par.Direction = ParameterDirection.ReturnValue; 
			par=myCommand.Parameters.Add("@Object_ID"	,SqlDbType.Int			);
			par.Value=Object_ID;
			par=myCommand.Parameters.Add("@Version"		,SqlDbType.Int			);
			par.Value=Version;
			// An empty extension leaves @Ext out of the call instead of sending "".
			if(Ext!="")
			{
				par=myCommand.Parameters.Add("@Ext"			,SqlDbType.VarChar,64	);
				par.Value=Ext;
			}
			// The declared size of 8 limits the revision text. An empty revision is sent as DBNull
			// rather than as an empty string, unlike GetBlobID, which sends "" as is.
			par=myCommand.Parameters.Add("@Revision"	,SqlDbType.VarChar,8	);
			if(Revision=="")
				par.Value=DBNull.Value;
			else
				par.Value=Revision;
			
			par=myCommand.Parameters.Add("@Filesize"	,SqlDbType.Int			);
			par.Value=fileSize;

			par=myCommand.Parameters.Add("@Blob_ID"	,SqlDbType.Int			);
			par.Value=Blob_ID;

			// Only positive link ids are sent. The default of -1, as well as 0, leaves @link_ID
			// out of the call.
			if(link_ID>0)
			{
				par=myCommand.Parameters.Add("@link_ID"	,SqlDbType.Int			);
				par.Value=link_ID;
			}
			
			// As in GetBlobID, the transaction is attached only on request. When it is not
			// requested, myCommand keeps any Transaction set by an earlier call.
			if(WithTrans == true && sqlTransaction != null)
			{
				myCommand.Transaction = sqlTransaction; 
			}
			
			try 
			{
				myCommand.ExecuteNonQuery();
			} 
			catch(SqlException e) 
			{ 
				desc=e.Message; 
				return -1; 
			}
			catch(Exception e) 
			{ 
				desc=e.Message; 
				return -1; 
			}
			return (int)myCommand.Parameters["RETURN_VALUE"].Value;
		}

		/// <summary>
		/// Sends every argument as given, with no empty-to-NULL conversion and no transaction
		/// handling. Returns RETURN_VALUE, or -1 with desc set on an exception.
		/// </summary>
		public int ImportDoc(ref string desc,int Object_ID,int Blob_ID,
			string Revision,int fileSize,string DocExt,string description)
		{
			Reconnect();
			myCommand.CommandText="spCXDB_ImportDoc";
			myCommand.Parameters.Clear();
			myCommand.CommandType=CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE",SqlDbType.Int 				).Direction = ParameterDirection.ReturnValue; 
			myCommand.Parameters.Add("@Object_ID"	,SqlDbType.Int				).Value=Object_ID;
			myCommand.Parameters.Add("@Blob_ID"		,SqlDbType.Int				).Value=Blob_ID;
			myCommand.Parameters.Add("@Revision"	,SqlDbType.VarChar,8		).Value=Revision;
			myCommand.Parameters.Add("@Filesize"	,SqlDbType.Int				).Value=fileSize;
			myCommand.Parameters.Add("@DocExt"		,SqlDbType.VarChar,64		).Value=DocExt;
			myCommand.Parameters.Add("@description"	,SqlDbType.VarChar,255		).Value=description;
			try 
			{
				myCommand.ExecuteNonQuery();
			} 
			catch(SqlException e) 
			{ 
				desc=e.Message; 
				return -1; 
			}
			catch(Exception e) 
			{ 
				desc=e.Message; 
				return -1; 
			}
			return (int)myCommand.Parameters["RETURN_VALUE"].Value;
		}

		#endregion

		#region Funkcje czysto synchroniczne ^^
		
		/// <summary>
		/// Runs two SELECT statements in one batch, so the new DataSet gets two tables: the
		/// documents first and their blobs second, under the adapter's default names.
		/// </summary>
		public bool test(ref string desc,ref DataSet ds)
		{
			Reconnect();
			ds = new DataSet();

			myCommand.Parameters.Clear();
			SqlDataAdapter da=new SqlDataAdapter(myCommand);
			myCommand.CommandText="select * from cxdbdocuments; select * from cxdbblobs where object_id in (select object_id from cxdbdocuments)";
			myCommand.CommandType=CommandType.Text;
			myCommand.Parameters.Add("RETURN_VALUE",SqlDbType.Int 					).Direction = ParameterDirection.ReturnValue; 
			try 
			{
				da.Fill(ds);
			} 
			catch(Exception ee) 
			{ 
				desc=ee.Message; 
				return false; 
			}
			return true;
		}

		
		/// <summary>
		/// Unlike the following Enum methods, which return 0, this one returns -1 on an exception.
		/// Success returns the procedure's RETURN_VALUE, with the rows in a new dt.
		/// </summary>
		public int Enumapppaths(ref string desc, ref DataTable dt)
		{
			Reconnect();
			dt = new DataTable();

			myCommand.Parameters.Clear();
			SqlDataAdapter da=new SqlDataAdapter(myCommand);
			myCommand.CommandText="[spcxdb_enumapppaths]";
			myCommand.CommandType=CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE",SqlDbType.Int 					).Direction = ParameterDirection.ReturnValue; 
			try 
			{
				da.Fill(dt);
			} 
			catch(Exception ee) 
			{
				desc=ee.Message; 
				return -1; 
			}
			return (int)myCommand.Parameters["RETURN_VALUE"].Value;
		}

		
		/// <summary>
		/// Lists the phases of one path. Returns RETURN_VALUE on success, or 0 with desc set on an
		/// exception, so desc distinguishes an error from a procedure that returns 0.
		/// </summary>
		public int Enumappphases(ref string desc, ref DataTable dt,int Path_id)
		{
			Reconnect();
			dt = new DataTable();

			myCommand.Parameters.Clear();
			SqlDataAdapter da=new SqlDataAdapter(myCommand);
			myCommand.CommandText="[spcxdb_enumappphases]";
			myCommand.CommandType=CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE",SqlDbType.Int 					).Direction = ParameterDirection.ReturnValue; 
			// Setting Direction to Input repeats the default for a new SqlParameter.
			SqlParameter p1;
			p1 = myCommand.Parameters.Add("@Path_ID"						,SqlDbType.Int,4);
			p1.Value=Path_id;
			p1.Direction = ParameterDirection.Input;
			try 
			{
				da.Fill(dt);
			} 
			catch(Exception ee) 
			{ 
				desc=ee.Message; 
				return 0; 
			}
			return (int)myCommand.Parameters["RETURN_VALUE"].Value;
		}

		
		/// <summary>
		/// Lists phases without a path filter. It has no parameters other than the return value.
		/// </summary>
		public int EnumAllAppphases(ref string desc, ref DataTable dt)
		{
			Reconnect();
			dt = new DataTable();

			myCommand.Parameters.Clear();
			SqlDataAdapter da=new SqlDataAdapter(myCommand);
			myCommand.CommandText="[spcxdb_enumallappphases]";
			myCommand.CommandType=CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE",SqlDbType.Int 					).Direction = ParameterDirection.ReturnValue; 
			try 
			{
				da.Fill(dt);
			} 
			catch(Exception ee) 
			{ 
				desc=ee.Message; 
				return 0; 
			}
			return (int)myCommand.Parameters["RETURN_VALUE"].Value;
		}

		
		/// <summary>
		/// Same shape as Enumappphases, but it calls the dvr phase procedure for the given path.
		/// </summary>
		public int Enumdvrphases(ref string desc, ref DataTable dt,int Path_id)
		{
			Reconnect();
			dt = new DataTable();

			myCommand.Parameters.Clear();
			SqlDataAdapter da=new SqlDataAdapter(myCommand);
			myCommand.CommandText="[spcxdb_enumdvrphases]";
			myCommand.CommandType=CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE",SqlDbType.Int 					).Direction = ParameterDirection.ReturnValue;
			SqlParameter p1 ;
			p1 = myCommand.Parameters.Add("@Path_ID"						,SqlDbType.Int,4);
			p1.Value=Path_id;
			p1.Direction = ParameterDirection.Input;

			try 
			{
				da.Fill(dt);
			} 
			catch(Exception ee) 
			{ 
				desc=ee.Message; 
				return 0;
			}
			return (int)myCommand.Parameters["RETURN_VALUE"].Value;
		}

		
		/// <summary>
		/// Passes the logged-in user's id from usrID together with the object id, so the paths
		/// returned depend on the current user.
		/// </summary>
		public int Enumpathsforuser(ref string desc, ref DataTable dt,int ObjectID)
		{
			Reconnect();
			dt = new DataTable();

			myCommand.Parameters.Clear();
			SqlDataAdapter da=new SqlDataAdapter(myCommand);
			myCommand.CommandText="[spcxdb_enumpathsforuser]";
			myCommand.CommandType=CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE",SqlDbType.Int 					).Direction = ParameterDirection.ReturnValue; 
			myCommand.Parameters.Add("@UserID"								,SqlDbType.Int,4).Value=usrID;
			myCommand.Parameters.Add("@ObjectID"							,SqlDbType.Int,4).Value=ObjectID;
			try 
			{
				da.Fill(dt);
			} 
			catch(Exception ee) 
			{
				desc=ee.Message; 
				return 0; 
			}
			return (int)myCommand.Parameters["RETURN_VALUE"].Value;
		}

		
		/// <summary>
		/// Same parameters and return rules as Enumpathsforuser, but it calls a different
		/// procedure. The procedure name here is given without square brackets.
		/// </summary>
		public int Enumdvrpathsforuser(ref string desc, ref DataTable dt, int ObjectID)
		{
			Reconnect();
			dt = new DataTable();

			myCommand.Parameters.Clear();
			SqlDataAdapter da=new SqlDataAdapter(myCommand);
			myCommand.CommandText = "spcxdb_enumDvrPathsForUser_new";
			myCommand.CommandType=CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE",SqlDbType.Int 					).Direction = ParameterDirection.ReturnValue; 
			myCommand.Parameters.Add("@UserID"								,SqlDbType.Int,4).Value=usrID;
			myCommand.Parameters.Add("@ObjectID"							,SqlDbType.Int,4).Value=ObjectID;
			try 
			{
				da.Fill(dt);
			} 
			catch(Exception ee) 
			{
				desc=ee.Message; 
				return 0; 
			}
			return (int)myCommand.Parameters["RETURN_VALUE"].Value;
		}

		
		/// <summary>
		/// The name is sent as varchar(64), together with the current user id. Returns
		/// RETURN_VALUE, or 0 with desc set on an exception.
		/// </summary>
		public int Finddocbyname(ref string desc ,ref  DataTable dt,string name)
		{
			Reconnect();
			dt = new DataTable();

			myCommand.Parameters.Clear();
			SqlDataAdapter da=new SqlDataAdapter(myCommand);
			myCommand.CommandText="[spCXDB_finddocbyname]";
			myCommand.CommandType=CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE",SqlDbType.Int 					).Direction = ParameterDirection.ReturnValue; 
			myCommand.Parameters.Add("@User_ID"								,SqlDbType.Int,4).Value=usrID;
			myCommand.Parameters.Add("@name"								,SqlDbType.VarChar,64).Value=name;
			
			try 
			{
				da.Fill(dt);
			} 
			catch(Exception ee) 
			{
				desc=ee.Message; 
				return 0; 
			}
			return (int)myCommand.Parameters["RETURN_VALUE"].Value;
		}

		/// <summary>
		/// Calls the same procedure with the same handling as EnumAllAppphases, so both return
		/// identical results.
		/// </summary>
		public int Enumallappphases(ref string desc,ref  DataTable dt)
		{
			Reconnect();
			dt = new DataTable();

			myCommand.Parameters.Clear();
			SqlDataAdapter da=new SqlDataAdapter(myCommand);
			myCommand.CommandText="[spcxdb_enumallappphases]";
			myCommand.CommandType=CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE",SqlDbType.Int 					).Direction = ParameterDirection.ReturnValue; 
			try 
			{
				da.Fill(dt);
			} 
			catch(Exception ee) 
			{
				desc=ee.Message; 
				return 0; 
			}
			return (int)myCommand.Parameters["RETURN_VALUE"].Value;
		}

		public string  GetMaxRevision(ref string desc,int Object_Id,string Revision)
		{
			Reconnect();
			myCommand.Parameters.Clear();
			myCommand.CommandText="[spCXDB_getMaxRevision]";
			myCommand.CommandType=CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE",SqlDbType.Int 				).Direction = ParameterDirection.ReturnValue; 
			myCommand.Parameters.Add("@Object_Id"					,SqlDbType.Int,4				).Value=Object_Id;
			SqlParameter p1;
			p1 = myCommand.Parameters.Add("@Revision",SqlDbType.VarChar,8);
			p1.Direction = ParameterDirection.InputOutput;
			p1.Value=Revision;

			try 
			{
				myCommand.ExecuteNonQuery();
			} 
			catch(Exception ee) 
			{
				desc=ee.Message;
				return "";
			}
			// Reads the output through the parameter collection by name. A NULL output would come
			// back as "" through DBNull's ToString.
			return myCommand.Parameters["@Revision"].Value.ToString();
		}

		
		/// <summary>
		/// Runs without a result set. The child's id arrives only through RETURN_VALUE, and -1 is
		/// returned with desc set on an exception.
		/// </summary>
		public int GetChildIDFromName(ref string desc,int Parent_ID, string ChildName)
		{
			Reconnect();
			myCommand.Parameters.Clear();
			myCommand.CommandText="[spCXDB_getChildIDFromName]";
			myCommand.CommandType=CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE",SqlDbType.Int 				).Direction = ParameterDirection.ReturnValue; 
			myCommand.Parameters.Add("@Parent_ID"					,SqlDbType.Int,4				).Value=Parent_ID;
			myCommand.Parameters.Add("@ChildName"					,SqlDbType.VarChar,64			).Value=ChildName;


			try 
			{
				myCommand.ExecuteNonQuery();
			} 
			catch(Exception ee) 
			{
				desc=ee.Message; 
				return -1; 
			}
			return (int)myCommand.Parameters["RETURN_VALUE"].Value;
		}

		
		/// <summary>
		/// Takes the user id as an argument instead of reading usrID, so a caller can create a
		/// document on behalf of any id it passes. Returns RETURN_VALUE, or -1 with desc set on an
		/// exception.
		/// </summary>
		public int createDocument(ref string desc,int user_id,int Parent_ID,int Class_ID,int RevCtld,
			int Internal,string Revision,string Name,string Title,string Description,
			int fKeepCheckedOut,int TypeID,string AltLocation,string CurrentPath,int LowDateTime,
			int HighDateTime,string Comments)
		{
			Reconnect();
			// Cleared up front, so on success desc is always "", while on failure it holds the
			// exception message.
			desc="";
			myCommand.CommandText="spcxdb_createdocument";
			myCommand.Parameters.Clear();
			myCommand.CommandType=CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE"			,SqlDbType.Int 					).Direction = ParameterDirection.ReturnValue; 
			myCommand.Parameters.Add("@User_ID"				,SqlDbType.Int,4				).Value=user_id;
			myCommand.Parameters.Add("@Parent_ID"			,SqlDbType.Int,4				).Value=Parent_ID;		
			myCommand.Parameters.Add("@Class_ID"			,SqlDbType.Int,4				).Value=Class_ID;
			myCommand.Parameters.Add("@RevCtld"				,SqlDbType.Int,4				).Value=RevCtld;		
			myCommand.Parameters.Add("@Internal"			,SqlDbType.Int,4				).Value=Internal;		
			myCommand.Parameters.Add("@Revision"			,SqlDbType.VarChar,8			).Value=Revision;
			myCommand.Parameters.Add("@Name"				,SqlDbType.VarChar,255			).Value=Name;
			myCommand.Parameters.Add("@Title"				,SqlDbType.VarChar,255			).Value=Title;
			myCommand.Parameters.Add("@Description"			,SqlDbType.VarChar,255			).Value=Description;
			myCommand.Parameters.Add("@fKeepCheckedOut"		,SqlDbType.Int,4				).Value=fKeepCheckedOut;

			myCommand.Parameters.Add("@Type"				,SqlDbType.Int,4				).Value=TypeID;
			myCommand.Parameters.Add("@AltLocation"			,SqlDbType.VarChar,32			).Value=AltLocation;
			myCommand.Parameters.Add("@CurrentPath"			,SqlDbType.VarChar,255			).Value=CurrentPath;
			myCommand.Parameters.Add("@LowDateTime"			,SqlDbType.Int,4				).Value=LowDateTime;
			myCommand.Parameters.Add("@HighDateTime"		,SqlDbType.Int,4				).Value=HighDateTime;
			myCommand.Parameters.Add("@Comments"			,SqlDbType.VarChar,255			).Value=Comments;

			// Any open transaction is joined, so the new document is committed or rolled back
			// together with the other work in that transaction.
			if(sqlTransaction!=null)
			{
				myCommand.Transaction = sqlTransaction;
			}

			try 
			{
				myCommand.ExecuteNonQuery();
			} 
			catch(Exception ee) 
			{ 
				desc=ee.Message; 
				return -1; 
			}
			return (int)myCommand.Parameters["RETURN_VALUE"].Value;
		}

		#endregion
	}
}
