using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Runtime;
using System.Diagnostics;
using System;
using System.Data.SqlClient;
using System.Data;
using System.Xml;

namespace MELMETIX.SSIS.CustomTasks.Enumeration
{
	public enum EnumerationType
	{
		/// <summary>
		/// Number makes the ID column int; Text makes it nvarchar(100).
		/// </summary>
		Number, Text
	}

	public class Enumeration
	{
		public String Name;
		public String Table;
		public EnumerationType EnumType;
		public List<EnumerationValue> Values;

		public Enumeration()
		{
			Values = new List<EnumerationValue>();
		}

		/// <summary>
		/// Deep copy: each value is copied, so editing the copy leaves this instance's values
		/// unchanged.
		/// </summary>
		protected internal Enumeration Copy()
		{
			Enumeration newEnum = new Enumeration();

			newEnum.Name = Name;
			newEnum.Table = Table;
			newEnum.EnumType = EnumType;
			foreach (EnumerationValue ev in Values)
			{
				newEnum.Values.Add(ev.Copy());
			}

			return newEnum;
		}

	}

	//
	//	Class 'EnumerationValues'
	//
	public class EnumerationValue
	{
		public String ID;
		public String Text;

		protected internal EnumerationValue Copy()
		{
			EnumerationValue newEnumValue = new EnumerationValue();

			newEnumValue.ID = ID;
			newEnumValue.Text = Text;

			return newEnumValue;
		}

	}


	public class EnumerationData
	{
		public String ConnectionManagerId;
		public List<Enumeration> Enumerations;
		//	Connections and variables are copied to local 
		//	variables to access in case of ADO.NET connection and
		//	task script respectively
		//
		public Connections Connections;
		public TaskHost TaskHost;

		public EnumerationData()
		{
			Enumerations = new List<Enumeration>();
		}

		//
		//	Property 'ConnectionManage'
		//
		//	Returns a ConnectionManager of the appropriate type
		//	Matching the ConnectionManagerName
		//
		public ConnectionManager ConnectionManager
		{
			get
			{
				ConnectionManager retVal = null;

				foreach (ConnectionManager conn in Connections)
				{
					// IDs are compared case-insensitively. The first match wins, and null is
					// returned when none match.
					if (String.Compare(conn.ID, ConnectionManagerId, true) == 0)
					{
						retVal = conn;
						break;
					}
				}

				return retVal;
			}
		}

		public EnumerationData Copy()
		{
			EnumerationData newData = new EnumerationData();

			//	Shallow copy probably would've worked
			//	as well
			//
			newData.ConnectionManagerId = ConnectionManagerId;
			// Connections and TaskHost are shared references; only the enumerations are
			// deep-copied.
			newData.Connections = Connections;
			newData.TaskHost = TaskHost;

			//	Deep copy enumerations and their values
			//
			foreach (Enumeration en in Enumerations)
			{
				newData.Enumerations.Add(en.Copy());
			}

			return newData;
		}

		//	Quotes a table name as a delimited SQL identifier
		//
		private static String QuoteName(String name)
		{
			// Doubling embedded quotes keeps the name one identifier, e.g. a"b becomes "a""b". A
			// null name becomes "".
			return "\"" + (name ?? "").Replace("\"", "\"\"") + "\"";
		}

		/// Description:
		///		Imports data from enumeration
		/// 
		/// Arguments:
		///		ComponentEvents - DTS interface variable used for firing events, including progress events
		/// 
		/// Returns:
		///		Boolean - true - if import was successful
		/// 
		public Boolean Execute(IDTSComponentEvents ComponentEvents)
		{
			Boolean ok = true;
			Boolean continueEvents = true;
			SqlConnection SqlConn = null;
			object acquired = null;

			try
			{
				// A failed cast or acquisition lands in the catch. SqlConn stays null and the loop
				// is skipped, but what was acquired is still released.
				acquired = ConnectionManager.AcquireConnection(null);
				SqlConn = (System.Data.SqlClient.SqlConnection)acquired;
			}
			catch (Exception ex)
			{
				ComponentEvents.FireError(-1, "", "Proper connection type (SqlConnection) was not detected: " + ex.Message, null, 0);
				ok = false;
			}
			if (ok)
			{
				SqlCommand cmd = new SqlCommand();
				cmd.Connection = SqlConn;

				//	Process each enumeration in sequence
				//
				foreach (Enumeration Enum in Enumerations)
				{
					//	Process one enumeration
					//
					//	First - do we need to drop table?
					//

					//	Does table exist?
					//
					DataTable schema = SqlConn.GetSchema("Tables");
					// Matches on the bare table name only, case-insensitively and across all
					// schemas, and drops at most one match.
					foreach (DataRow row in schema.Rows)
					{
						if (String.Compare(Enum.Table, row["TABLE_NAME"].ToString(), true) == 0)
						{
							ComponentEvents.FireProgress("Dropping table " + Enum.Table, 0, 0, 0, "Enumeration", ref continueEvents);
							cmd.CommandText = "drop table " + QuoteName(Enum.Table);
							try
							{
								cmd.ExecuteNonQuery();
							}
							catch
							{
								ComponentEvents.FireError(-1, "", "Error dropping table " + Enum.Table, null, 0);
								ok = false;
							}

							break;
						}
					}


					//	Create table
					//
					if (ok)
					{
						ComponentEvents.FireProgress("Creating table " + Enum.Table, 0, 0, 0, "Enumeration", ref continueEvents);

						String cmdText = "create table " + QuoteName(Enum.Table) + " (\r\n";

						//	Switch column definition in create depending on whether 
						// 	we're dealing with a NUMBER or TEXT enumeration
						//
						switch (Enum.EnumType)
						{
							case EnumerationType.Number:
								// Column and type names are quoted, so they rely on SQL Server
								// accepting double-quoted identifiers.
								cmdText += "\"ID\" \"int\" NULL,\r\n";
								break;

							case EnumerationType.Text:
								cmdText += "\"ID\" \"nvarchar\" (100) NULL,\r\n";
								break;
						}

						// Both columns allow NULL, and no key forbids duplicate IDs.
						cmdText += "\"Text\" \"nvarchar\" (100) NULL)\r\n";

						cmd.CommandText = cmdText;
						try
						{
							cmd.ExecuteNonQuery();
						}
						catch
						{
							ComponentEvents.FireError(-1, "", "Error creating table " + Enum.Table, null, 0);
							ok = false;
						}
					}


					//	Create index
					//
					if (ok)
					{
						ComponentEvents.FireProgress("Creating index on table " + Enum.Table, 0, 0, 0, "Enumeration", ref continueEvents);
						String cmdText = "create index \"IdxID\" on " + QuoteName(Enum.Table) + "(\"ID\")";
						cmd.CommandText = cmdText;
						try
						{
							cmd.ExecuteNonQuery();
						}
						catch
						{
							ComponentEvents.FireError(-1, "", "Error creating index on table " + Enum.Table, null, 0);
							ok = false;
						}
					}


					//	Insert data into table
					//
					if (ok)
					{
						ComponentEvents.FireProgress("Inserting into table " + Enum.Table, 0, 0, 0, "Enumeration", ref continueEvents);

						SqlParameter colID = null;
						SqlParameter colText = null;

						//	Find exisitng columns, or create new columns
						//
						if (cmd.Parameters.IndexOf("pText") == -1)
						{
							colText = new SqlParameter("pText", "");
							cmd.Parameters.Add(colText);
						}
						else
						{
							colText = cmd.Parameters["pText"];
						}

						//	The ID parameter is recreated with the type of the current enumeration
						//
						if (cmd.Parameters.IndexOf("pID") != -1)
						{
							// pID is replaced each time because its SQL type differs between
							// Number and Text enumerations.
							cmd.Parameters.Remove(cmd.Parameters["pID"]);
						}

						switch (Enum.EnumType)
						{
							case EnumerationType.Number:
								colID = new SqlParameter("pID", SqlDbType.Int);
								break;

							default:
							case EnumerationType.Text:
								colID = new SqlParameter("pID", "");
								break;

						}
						cmd.Parameters.Add(colID);

						int curVal = 0;

						foreach (EnumerationValue val in Enum.Values)
						{
							curVal++;

							// Percent of values inserted so far; with 4 values the third insert
							// reports 75. The loop runs only when Count is above zero, so the
							// division never sees zero.
							ComponentEvents.FireProgress("Inserting into table " + Enum.Table, (int)(((float)curVal / (float)Enum.Values.Count) * 100.0), curVal, 0, "Enumeration", ref continueEvents);

							//	Build command text
							//
							String cmdText = "insert into " + QuoteName(Enum.Table) + " (\"ID\", \"Text\")\r\n";
							cmdText += "values (@pID, @pText)\r\n";

							//	Assign value to comMAND parameters
							//
							colID.Value = val.ID;
							colText.Value = val.Text;

							//	Execute command
							//
							try
							{
								cmd.CommandText = cmdText;
								cmd.ExecuteNonQuery();
							}
							catch
							{
								ComponentEvents.FireError(-1, "", "Error inserting values into table " + Enum.Table, null, 0);
								ok = false;
							}

							if (!ok)
							{
								break;
							}
						}
						// Reported even after a failed insert, before the outer loop stops.
						ComponentEvents.FireProgress("Done", 100, Enum.Values.Count, 0, "Enumeration", ref continueEvents);
					}

					// The first failure stops all remaining enumerations. Tables already rebuilt
					// stay as they are, with no rollback.
					if (!ok) { break; }
				}
			}

			// An id that matches no connection manager has already been reported above.
			if (ConnectionManager != null)
			{
				ConnectionManager.ReleaseConnection(acquired);
			}

			return ok;
		}

		/// Description:
		///		Load Enumeration data from xml node
		/// 
		/// Arguments:
		///		Node - xml node that describes enumeration data
		///		
		/// Returns:
		///		void
		/// 
		public void LoadFromXml(System.Xml.XmlNode Node)
		{
			// The path is absolute, so it reads from the node's owning document, not only below
			// Node.
			ConnectionManagerId = MELMETIX.Corelib.XmlEx.Value(Node, "/enumerationtask/connection/@id");

			XmlNodeList enumNodes = Node.SelectNodes("/enumerationtask/enumeration");

			foreach (XmlNode enumNode in enumNodes)
			{
				Enumeration newEnum = new Enumeration();

				newEnum.Name = MELMETIX.Corelib.XmlEx.Value(enumNode, "@name");
				newEnum.Table = MELMETIX.Corelib.XmlEx.Value(enumNode, "@table");

				// The comparison is case-sensitive: only "number" selects Number; anything else,
				// including "Number" or a missing attribute, becomes Text.
				if (String.Compare(MELMETIX.Corelib.XmlEx.Value(enumNode, "@type"), "number") == 0)
				{
					newEnum.EnumType = EnumerationType.Number;
				}
				else
				{
					newEnum.EnumType = EnumerationType.Text;
				}

				XmlNodeList valuesNode = enumNode.SelectNodes("value");

				foreach (XmlNode valueNode in valuesNode)
				{
					EnumerationValue newVal = new EnumerationValue();

					newVal.ID = MELMETIX.Corelib.XmlEx.Value(valueNode, "@id");
					newVal.Text = MELMETIX.Corelib.XmlEx.Value(valueNode, "@text");

					newEnum.Values.Add(newVal);
				}

				Enumerations.Add(newEnum);
			}
		}

		/// Description:
		///		Saves Enumeration data to xml document
		/// 
		/// Arguments:
		///		Doc - xml document to which enumeration needs to be saved
		/// 
		/// Returns:
		///		void - 
		/// 
		public void SaveToXml(System.Xml.XmlDocument Doc)
		{
			//	Root tag
			//
			System.Xml.XmlNode RootNode = MELMETIX.Corelib.XmlEx.AddTag(Doc, "enumerationtask");

			//	Database connection
			//
			System.Xml.XmlNode ConnectionNode = MELMETIX.Corelib.XmlEx.AddTag(RootNode, "connection");
			MELMETIX.Corelib.XmlEx.AddAttribute(ConnectionNode, "id", ConnectionManagerId);

			foreach (Enumeration en in Enumerations)
			{
				//	Enums
				//
				System.Xml.XmlNode EnumTag = MELMETIX.Corelib.XmlEx.AddTag(RootNode, "enumeration");
				MELMETIX.Corelib.XmlEx.AddAttribute(EnumTag, "name", en.Name);
				MELMETIX.Corelib.XmlEx.AddAttribute(EnumTag, "table", en.Table);
				// Writes exactly the lowercase "number" that LoadFromXml tests for, so the type
				// round-trips.
				MELMETIX.Corelib.XmlEx.AddAttribute(EnumTag, "type", en.EnumType == EnumerationType.Number ? "number" : "text");

				//	Enum values
				//
				foreach (EnumerationValue ev in en.Values)
				{
					System.Xml.XmlNode ValueTag = MELMETIX.Corelib.XmlEx.AddTag(EnumTag, "value");
					MELMETIX.Corelib.XmlEx.AddAttribute(ValueTag, "id", ev.ID);
					MELMETIX.Corelib.XmlEx.AddAttribute(ValueTag, "text", ev.Text);
				}
			}
		}

	}
}
