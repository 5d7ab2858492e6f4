// Stand-in for SQL Server: a loopback TDS listener just large enough for System.Data.SqlClient.
// It logs every batch and RPC call with its parameter values, keeps a catalogue of the tables it is
// told to create or drop, answers the schema and identity queries from it, and executes nothing else.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace DtsHost
{
	public class SqlServerStandIn
	{
		public class Column { public string Name, Type; public int Length; public bool Identity; }

		public TextWriter Out = Console.Out;
		public int Port;
		readonly string catalogueFile;
		readonly Dictionary<string, List<Column>> tables = new Dictionary<string, List<Column>>(StringComparer.OrdinalIgnoreCase);
		TcpListener listener;

		/// <summary>Seeds the catalogue from the schema file, then from the kept catalogue file (both optional).</summary>
		public SqlServerStandIn(string schemaFile, string catalogueFile)
		{
			this.catalogueFile = catalogueFile;
			foreach (string file in new[] { schemaFile, catalogueFile })
				if (!string.IsNullOrEmpty(file) && File.Exists(file))
					foreach (XElement t in XElement.Load(file).Elements("table"))
						tables[(string)t.Attribute("name")] = t.Elements("column").Select(c => new Column { Name = (string)c.Attribute("name"), Type = (string)c.Attribute("type"), Length = (int?)c.Attribute("length") ?? 0, Identity = (bool?)c.Attribute("identity") ?? false }).ToList();
		}

		public IEnumerable<string> Tables { get { lock (tables) return tables.Keys.ToList(); } }

		public void Start(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			new Thread(() =>
			{
				while (true)
				{
					TcpClient client;
					try { client = listener.AcceptTcpClient(); } catch { return; }
					new Thread(() => Serve(client)) { IsBackground = true }.Start();
				}
			}) { IsBackground = true }.Start();
		}

		public void Stop() { listener.Stop(); }

		void Serve(TcpClient client)
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				string database = "master";
				try
				{
					while (true)
					{
						byte type;
						byte[] msg = ReadMessage(stream, out type);
						if (msg == null)
							return;
						MemoryStream reply = new MemoryStream();
						BinaryWriter w = new BinaryWriter(reply, Encoding.Unicode);
						// Transaction manager requests get a bare DONE and no transaction is kept.
						// No message ever gets an error token back, unlike SQL Server.
						if (type == 0x12)
							PreLogin(w);
						else if (type == 0x10)
						{
							// Any login is accepted, because the user name and password are never
							// read; SQL Server checks them before it acknowledges a login.
							int dbOffset = BitConverter.ToUInt16(msg, 68), dbLength = BitConverter.ToUInt16(msg, 70);
							if (dbLength > 0)
								database = Encoding.Unicode.GetString(msg, dbOffset, dbLength * 2);
							Login(w, database);
						}
						else if (type == 0x01)
						{
							int headers = BitConverter.ToInt32(msg, 0);
							Execute(w, Encoding.Unicode.GetString(msg, headers, msg.Length - headers), new Dictionary<string, object>(), database, false);
						}
						else if (type == 0x03)
							Rpc(w, msg, database);
						else if (type == 0x0E)
							Done(w, 0xFD, 0, 0);
						else if (type == 0x06)
							Done(w, 0xFD, 0x20, 0);
						Send(stream, 0x04, reply.ToArray());
					}
				}
				catch (IOException) { }
				catch (Exception ex) { Out.WriteLine("SQL Server stand-in: " + ex.Message); }
			}
		}

		static byte[] ReadMessage(Stream s, out byte type)
		{
			MemoryStream payload = new MemoryStream();
			type = 0;
			byte[] header = new byte[8];
			while (true)
			{
				if (!ReadFully(s, header, 8))
					return null;
				type = header[0];
				byte[] body = new byte[((header[2] << 8) | header[3]) - 8];
				if (!ReadFully(s, body, body.Length))
					return null;
				payload.Write(body, 0, body.Length);
				if ((header[1] & 1) == 1)
					return payload.ToArray();
			}
		}

		static bool ReadFully(Stream s, byte[] buf, int count)
		{
			int read = 0;
			while (read < count)
			{
				int n = s.Read(buf, read, count - read);
				if (n <= 0)
					return false;
				read += n;
			}
			return true;
		}

		static void Send(Stream s, byte type, byte[] payload)
		{
			const int max = 4096 - 8;
			int offset = 0;
			byte id = 1;
			do
			{
				int n = Math.Min(max, payload.Length - offset);
				bool last = offset + n >= payload.Length;
				byte[] packet = new byte[n + 8];
				packet[0] = type;
				packet[1] = (byte)(last ? 1 : 0);
				packet[2] = (byte)((n + 8) >> 8);
				packet[3] = (byte)(n + 8);
				packet[6] = id++;
				Array.Copy(payload, offset, packet, 8, n);
				s.Write(packet, 0, packet.Length);
				offset += n;
			} while (offset < payload.Length);
		}

		static void PreLogin(BinaryWriter w)
		{
			// VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS, terminator
			byte[][] values = { new byte[] { 11, 0, 0x08, 0x34, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
			int offset = values.Length * 5 + 1;
			for (int i = 0; i < values.Length; i++)
			{
				w.Write((byte)i);
				w.Write((byte)(offset >> 8)); w.Write((byte)offset);
				w.Write((byte)0); w.Write((byte)values[i].Length);
				offset += values[i].Length;
			}
			w.Write((byte)0xFF);
			foreach (byte[] v in values)
				w.Write(v);
		}

		static void BVarChar(BinaryWriter w, string s)
		{
			w.Write((byte)s.Length);
			w.Write(Encoding.Unicode.GetBytes(s));
		}

		static void EnvChange(BinaryWriter w, byte type, string value, string old)
		{
			w.Write((byte)0xE3);
			w.Write((ushort)(3 + 2 * value.Length + 2 * old.Length));
			w.Write(type);
			BVarChar(w, value);
			BVarChar(w, old);
		}

		static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

		static void Login(BinaryWriter w, string database)
		{
			EnvChange(w, 1, database, "master");
			w.Write((byte)0xE3); w.Write((ushort)8); w.Write((byte)7); w.Write((byte)5); w.Write(Collation); w.Write((byte)0);
			EnvChange(w, 2, "us_english", "");
			string name = "Microsoft SQL Server";
			w.Write((byte)0xAD);
			w.Write((ushort)(1 + 4 + 1 + 2 * name.Length + 4));
			w.Write((byte)1);
			w.Write(new byte[] { 0x74, 0, 0, 4 });
			BVarChar(w, name);
			w.Write(new byte[] { 11, 0, 0x08, 0x34 });
			// The packet size is fixed at 4096 whatever the login asks for, whereas SQL Server can
			// grant the size the client requests.
			EnvChange(w, 4, "4096", "4096");
			Done(w, 0xFD, 0, 0);
		}

		static void Done(BinaryWriter w, byte token, ushort status, long count)
		{
			w.Write(token);
			w.Write(status);
			w.Write((ushort)0xC1);
			w.Write(count);
		}

		void Rpc(BinaryWriter w, byte[] msg, string database)
		{
			BinaryReader r = new BinaryReader(new MemoryStream(msg), Encoding.Unicode);
			r.ReadBytes(r.ReadInt32() - 4);
			ushort nameLength = r.ReadUInt16();
			string proc = nameLength == 0xFFFF ? "proc " + r.ReadUInt16() : Encoding.Unicode.GetString(r.ReadBytes(nameLength * 2));
			r.ReadUInt16();
			List<KeyValuePair<string, object>> args = new List<KeyValuePair<string, object>>();
			while (r.BaseStream.Position < r.BaseStream.Length)
			{
				string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
				r.ReadByte();
				args.Add(new KeyValuePair<string, object>(name, ReadValue(r)));
			}
			// sp_executesql (10): statement, declarations, then the parameter values
			string sql = args.Count > 0 ? Convert.ToString(args[0].Value) : proc;
			// Any procedure, not only sp_executesql, has its first argument taken as the SQL text
			// and its second argument dropped. SQL Server would run the named procedure instead.
			Dictionary<string, object> parameters = args.Skip(2).ToDictionary(a => a.Key, a => a.Value, StringComparer.OrdinalIgnoreCase);
			Execute(w, sql, parameters, database, true);
		}

		/// <summary>A parameter value of the types the parts bind: int (INTN) and nvarchar (up to max).</summary>
		static object ReadValue(BinaryReader r)
		{
			// Every type other than INTN is read as nvarchar, whereas SQL Server accepts every TDS
			// parameter type.
			if (r.ReadByte() == 0x26)
			{
				r.ReadByte();
				byte[] b = r.ReadBytes(r.ReadByte());
				return b.Length == 0 ? null : (object)BitConverter.ToInt32(b, 0);
			}
			ushort max = r.ReadUInt16();
			r.ReadBytes(5);
			byte[] data;
			if (max == 0xFFFF)
				data = ReadPlp(r);
			else
			{
				ushort length = r.ReadUInt16();
				data = length == 0xFFFF ? null : r.ReadBytes(length);
			}
			return data == null ? null : Encoding.Unicode.GetString(data);
		}

		static byte[] ReadPlp(BinaryReader r)
		{
			if (r.ReadUInt64() == ulong.MaxValue)
				return null;
			MemoryStream data = new MemoryStream();
			for (uint chunk = r.ReadUInt32(); chunk != 0; chunk = r.ReadUInt32())
				data.Write(r.ReadBytes((int)chunk), 0, (int)chunk);
			return data.ToArray();
		}

		static string Show(object value)
		{
			return value == null ? "NULL" : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		void Execute(BinaryWriter w, string sql, Dictionary<string, object> parameters, string database, bool rpc)
		{
			lock (Out)
			{
				Out.WriteLine("SQL Server: " + sql.Trim());
				foreach (KeyValuePair<string, object> p in parameters)
					Out.WriteLine("SQL Server:   " + p.Key + " = " + Show(p.Value));
			}
			Func<string, object> arg = name => parameters.TryGetValue(name, out object v) ? v : null;
			string lower = sql.ToLowerInvariant();
			List<object[]> rows = null;
			string[] names = null;
			lock (tables)
			{
				if (lower.Contains("information_schema.tables"))
				{
					string table = Convert.ToString(arg("@Name") ?? arg("@Table"));
					bool views = Convert.ToString(arg("@TableType")).ToUpperInvariant() == "VIEW";
					names = new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "TABLE_TYPE" };
					// Every table is reported in schema dbo of the current database, so all
					// databases share one catalogue, and a VIEW request gets no rows.
					rows = tables.Keys.Where(t => !views && (table == "" || string.Equals(t, table, StringComparison.OrdinalIgnoreCase))).OrderBy(t => t)
						.Select(t => new object[] { database, "dbo", t, "BASE TABLE" }).ToList();
				}
				else if (lower.Contains("information_schema.columns") || lower.Contains("sp_columns_managed"))
				{
					string table = Convert.ToString(arg("@Table") ?? arg("@Name")), column = Convert.ToString(arg("@Column"));
					names = new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "COLUMN_NAME", "ORDINAL_POSITION", "IS_NULLABLE", "DATA_TYPE", "CHARACTER_MAXIMUM_LENGTH" };
					// IS_NULLABLE is always YES, whatever the CREATE TABLE declared, unlike SQL
					// Server.
					rows = tables.Where(t => table == "" || string.Equals(t.Key, table, StringComparison.OrdinalIgnoreCase))
						.SelectMany(t => t.Value.Select((c, i) => new object[] { database, "dbo", t.Key, c.Name, i + 1, "YES", c.Type, c.Length > 0 ? (object)c.Length : null }))
						.Where(c => column == "" || string.Equals((string)c[3], column, StringComparison.OrdinalIgnoreCase)).ToList();
				}
				else if (lower.Contains("is_identity") && lower.Contains("sys.columns"))
				{
					names = new[] { "is_identity" };
					rows = tables.Where(t => string.Equals(t.Key, Convert.ToString(arg("@TableName")), StringComparison.OrdinalIgnoreCase))
						.SelectMany(t => t.Value).Where(c => string.Equals(c.Name, Convert.ToString(arg("@ColumnName")), StringComparison.OrdinalIgnoreCase))
						.Select(c => new object[] { c.Identity }).ToList();
				}
				else
				{
					bool changed = false;
					// Schema and database prefixes are dropped from the name, so same-named tables
					// in different schemas are one entry here.
					foreach (Match m in Regex.Matches(sql, @"\bdrop\s+table\s+((?:[\[""]?[^\s\[\]"".(]+[\]""]?\.)*)[\[""]?([^\]""(]+?)[\]""]?\s*(;|$)", RegexOptions.IgnoreCase | RegexOptions.Multiline))
						changed |= tables.Remove(m.Groups[2].Value);
					foreach (Match m in Regex.Matches(sql, @"\bcreate\s+table\s+((?:[\[""]?[^\s\[\]"".(]+[\]""]?\.)*)[\[""]?([^\]""(]+?)[\]""]?\s*\(", RegexOptions.IgnoreCase))
					{
						tables[m.Groups[2].Value.Trim()] = ParseColumns(sql, m.Index + m.Length);
						changed = true;
					}
					// The kept catalogue is written only when a statement changed it.
					if (changed)
						Save();
				}
			}
			if (names != null)
				Result(w, names, rows);
			// An INSERT with VALUES counts as one row however many rows it lists, any other
			// statement counts none, and no rows are stored.
			long count = rows != null ? rows.Count : Regex.IsMatch(lower, @"^\s*insert\b[^;]*\bvalues\b") ? 1 : 0;
			if (rpc)
			{
				Done(w, 0xFF, 0x10, count);
				w.Write((byte)0x79); w.Write(0);
				Done(w, 0xFE, 0, 0);
			}
			else
				Done(w, 0xFD, 0x10, count);
		}

		static List<Column> ParseColumns(string sql, int start)
		{
			List<string> parts = new List<string>();
			int depth = 0, from = start, i = start;
			for (; i < sql.Length && depth >= 0; i++)
			{
				if (sql[i] == '(') depth++;
				else if (sql[i] == ')') depth--;
				if ((sql[i] == ',' && depth == 0) || depth < 0)
				{
					parts.Add(sql.Substring(from, i - from));
					from = i + 1;
				}
			}
			List<Column> columns = new List<Column>();
			foreach (string part in parts)
			{
				Match m = Regex.Match(part, @"^\s*(""[^""]+""|\[[^\]]+\]|\S+)\s+(""[^""]+""|\[[^\]]+\]|\w+)\s*(?:\(\s*(\d+|max)?)?", RegexOptions.IgnoreCase);
				if (!m.Success || Regex.IsMatch(m.Groups[1].Value, "^(constraint|primary|foreign|unique|index)$", RegexOptions.IgnoreCase))
					continue;
				int length;
				columns.Add(new Column
				{
					Name = m.Groups[1].Value.Trim('"', '[', ']'),
					Type = m.Groups[2].Value.Trim('"', '[', ']').ToLowerInvariant(),
					Length = int.TryParse(m.Groups[3].Value, out length) ? length : 0,
					Identity = part.IndexOf("identity", StringComparison.OrdinalIgnoreCase) >= 0
				});
			}
			return columns;
		}

		void Save()
		{
			if (string.IsNullOrEmpty(catalogueFile))
				return;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(catalogueFile)));
			new XElement("catalogue", tables.Select(t => new XElement("table", new XAttribute("name", t.Key),
				t.Value.Select(c => new XElement("column", new XAttribute("name", c.Name), new XAttribute("type", c.Type), new XAttribute("length", c.Length), new XAttribute("identity", c.Identity)))))).Save(catalogueFile);
		}

		static void Result(BinaryWriter w, string[] names, List<object[]> rows)
		{
			// Column types: int for whole numbers, bit for booleans, nvarchar(4000) for the rest.
			Func<int, Type> typeOf = i => rows.Select(r => r[i]).FirstOrDefault(v => v != null)?.GetType() ?? (names[i] == "CHARACTER_MAXIMUM_LENGTH" ? typeof(int) : typeof(string));
			Type[] types = names.Select((n, i) => typeOf(i)).ToArray();
			w.Write((byte)0x81);
			w.Write((ushort)names.Length);
			for (int i = 0; i < names.Length; i++)
			{
				w.Write(0); w.Write((ushort)0x09);
				if (types[i] == typeof(int)) { w.Write((byte)0x26); w.Write((byte)4); }
				else if (types[i] == typeof(bool)) { w.Write((byte)0x68); w.Write((byte)1); }
				else { w.Write((byte)0xE7); w.Write((ushort)8000); w.Write(Collation); }
				BVarChar(w, names[i]);
			}
			foreach (object[] row in rows)
			{
				w.Write((byte)0xD1);
				for (int i = 0; i < names.Length; i++)
				{
					if (types[i] == typeof(int)) { if (row[i] == null) w.Write((byte)0); else { w.Write((byte)4); w.Write((int)row[i]); } }
					else if (types[i] == typeof(bool)) { w.Write((byte)1); w.Write((byte)((bool)row[i] ? 1 : 0)); }
					else if (row[i] == null) w.Write((ushort)0xFFFF);
					else { byte[] b = Encoding.Unicode.GetBytes(Convert.ToString(row[i])); w.Write((ushort)b.Length); w.Write(b); }
				}
			}
		}
	}
}
