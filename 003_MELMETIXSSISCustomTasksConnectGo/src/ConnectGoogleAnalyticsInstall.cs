/*
 * Command-line installer that copies or deletes a set of SSIS extension assemblies in each SQL
 * Server DTS folder it finds in the registry for one chosen SQL Server release. Main expects
 * exactly four arguments: a mode ("/u" uninstalls, anything else installs), a source root whose
 * SSIS subfolder holds the assemblies, the switch "/p", and a release year. The year picks a
 * registry version key, and up to three registry locations yield DTS folder paths. Every path then
 * gets the same file operations in its Connections and PipelineComponents subfolders. For version
 * 120 it also edits UpgradeMappings\extensions.xml, removing a connection manager entry and, on
 * install, re-adding it after backing the file up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Microsoft.Win32;

namespace MELMETIX.SSIS.CustomTasks.ConnectGoogleAnalyticsInstall
{
	class ConnectGoogleAnalyticsInstall
	{
		/// <summary>
		/// Does nothing unless args has exactly four entries; no usage message or exit code is
		/// produced.
		/// </summary>
		static void Main(string[] args)
		{
            RegistryKey reg;
            // Collects the DTS folder paths to process; it stays empty unless args[2] is "/p", in
            // which case both branches below loop zero times.
            List<string> listPath = new List<string>();
            string version = "";

			if(args.Length == 4)
			{
				if(args[2] == "/p")
				{
					// Maps the release year to the registry version key, e.g. "2014" gives "120",
					// the only value that triggers the extensions.xml edits; any unrecognized year
					// falls back to "90".
					switch (args[3])
					{
						case "2005":
							version = "90";
							break;
						case "2008":
							version = "100";
							break;
						case "2012":
							version = "110";
							break;
						case "2014":
							version = "120";
							break;
						case "2016":
							version = "130";
							break;
						default:
							version = "90";
							break;
					}

                    // Opened read-only; SQLPath under DTS\Setup is taken as a DTS folder as is,
                    // and it is added without a duplicate check since the list is still empty.
                    reg = Registry.LocalMachine.OpenSubKey(string.Format(@"Software\Microsoft\Microsoft SQL Server\{0}\DTS\Setup", version), false);
                    if (reg != null && reg.GetValue("SQLPath") != null)
                    {
                        listPath.Add(reg.GetValue("SQLPath").ToString());
                    }

					// VerSpecificRootDir is joined to "DTS\" by plain concatenation, so a value
					// such as X:\SQL\120\ yields X:\SQL\120\DTS\; the Contains check is an exact
					// string match, so it only skips a path spelled identically to one already
					// listed.
					reg = Registry.LocalMachine.OpenSubKey(string.Format(@"Software\Microsoft\Microsoft SQL Server\{0}", version), false);
					if(reg != null && reg.GetValue("VerSpecificRootDir") != null && !listPath.Contains(reg.GetValue("VerSpecificRootDir").ToString() + @"DTS\"))
					{
                        listPath.Add(reg.GetValue("VerSpecificRootDir").ToString() + @"DTS\");
					}

                    // Reads the same value from the Wow6432Node key, the 32-bit registry view on a
                    // 64-bit machine, so a 32-bit DTS folder is handled alongside a 64-bit one.
                    reg = Registry.LocalMachine.OpenSubKey(string.Format(@"Software\Wow6432Node\Microsoft\Microsoft SQL Server\{0}", version), false);
                    if (reg != null && reg.GetValue("VerSpecificRootDir") != null && !listPath.Contains(reg.GetValue("VerSpecificRootDir").ToString() + @"DTS\"))
                    {
                        listPath.Add(reg.GetValue("VerSpecificRootDir").ToString() + @"DTS\");
                    }
				}

				// Only exactly "/u" uninstalls; any other first argument runs the install branch.
				if(args[0] == "/u")
				{
					// Deletes the same four assemblies from both Connections and
					// PipelineComponents of each path. Exceptions from File.Delete are not caught
					// here, so one failure ends the program and leaves later files and paths
					// untouched.
					foreach(string path in listPath)
					{
                        string p;
                        p = Path.Combine(path, "Connections");
                        p = Path.Combine(p, "MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics.dll");

                        if (File.Exists(p))
                        {
                            File.Delete(p);
                        }

                        p = Path.Combine(path, "Connections");
                        p = Path.Combine(p, "MELMETIX.SSIS.CustomTasks.ConnectionGoogleAnalytics.dll");

                        if (File.Exists(p))
                        {
                            File.Delete(p);
                        }

						p = Path.Combine(path, "Connections");
						p = Path.Combine(p, "DotNetOpenAuth.dll");

						if(File.Exists(p))
						{
							File.Delete(p);
						}

						p = Path.Combine(path, "Connections");
						p = Path.Combine(p, "Newtonsoft.Json.dll");

						if(File.Exists(p))
						{
							File.Delete(p);
						}

                        p = Path.Combine(path, "PipelineComponents");
                        p = Path.Combine(p, "MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics.dll");

                        if (File.Exists(p))
                        {
                            File.Delete(p);
                        }

                        p = Path.Combine(path, "PipelineComponents");
                        p = Path.Combine(p, "MELMETIX.SSIS.CustomTasks.DataReaderGoogleAnalytics.dll");

                        if (File.Exists(p))
                        {
                            File.Delete(p);
                        }

						p = Path.Combine(path, "PipelineComponents");
						p = Path.Combine(p, "DotNetOpenAuth.dll");

						if(File.Exists(p))
						{
							File.Delete(p);
						}

						p = Path.Combine(path, "PipelineComponents");
						p = Path.Combine(p, "Newtonsoft.Json.dll");

						if(File.Exists(p))
						{
							File.Delete(p);
						}

						// Only for version 120: deregisters the connection manager from
						// UpgradeMappings\extensions.xml, leaving the file untouched if no
						// matching entry exists.
						if(version == "120")
						{
							try
							{
								bool hasChange = false;
								string pathUpData = Path.Combine(path, "UpgradeMappings");
								if(Directory.Exists(pathUpData))
								{
									string pathFileUpData = Path.Combine(pathUpData, "extensions.xml");
									// The backup name carries the current date and time to the
									// second, so a second run within the same second overwrites
									// the earlier backup.
									string pathFileUpDataBackUp = Path.Combine(pathUpData, @"extensions_targitbackup_" + DateTime.Now.ToString("yyyyMMdd") + "_" + DateTime.Now.ToString("HHmmss") + ".xml");
									
									if(File.Exists(pathFileUpData))
									{
										XmlDocument doc = new XmlDocument();
										// With no resolver, DTDs and external entities referenced
										// by the file are not fetched during Load.
										doc.XmlResolver = null;
										doc.Load(pathFileUpData);
										XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
										// Binds the prefix ns to the root element's namespace so
										// the XPath queries match elements in a default namespace;
										// unprefixed names in XPath would only match elements with
										// no namespace.
										nsmgr.AddNamespace("ns", doc.DocumentElement.NamespaceURI);

										XmlNode nodeRoot = doc.SelectSingleNode("ns:Extensions/ns:ConnectionManagers", nsmgr);
										if(nodeRoot != null)
										{
											XmlNodeList nodes = nodeRoot.SelectNodes("ns:ConnectionManager", nsmgr);
											XmlNode nodeRemove = null;
											// Stops at the first ConnectionManager whose
											// Identifier matches, so at most one entry is removed
											// per run.
											foreach(XmlNode n in nodes)
											{
												XmlAttribute att = n.Attributes["Identifier"];
												if(att != null && att.Value == "MELMETIX - Google Analytics")
												{
													nodeRemove = n;
													break;
												}
											}
											if(nodeRemove != null)
											{
												hasChange = true;
												nodeRoot.RemoveChild(nodeRemove);
											}
										}

										// The original is copied to the backup before Save
										// overwrites it, and neither happens when nothing was
										// removed.
										if(hasChange)
										{
											File.Copy(pathFileUpData, pathFileUpDataBackUp, true);
											doc.Save(pathFileUpData);
										}
									}
								}
							}
							catch
							{
								// Sometimes it will give 'acess denided', but that is no problem, will just not write anything to the file
							}
						}
					}
				}
				else
				{
					// Copies the four assemblies from args[1]\SSIS into Connections and
					// PipelineComponents of each path, overwriting existing copies. A file is
					// skipped when it is missing from the source or when the target subfolder does
					// not exist, since no folder is created. Copy errors are not caught here.
					foreach(string path in listPath)
					{
                        // Every source path is built as args[1]\SSIS\ plus a file name, e.g.
                        // args[1] = C:\Setup gives C:\Setup\SSIS\Newtonsoft.Json.dll for the JSON
                        // library.
                        string p = args[1];
                        p = Path.Combine(p, "SSIS");
                        p = Path.Combine(p, "MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics.dll");

                        if (File.Exists(p))
                        {
                            string path2 = Path.Combine(path, "Connections");
                            if (Directory.Exists(path2))
                            {
                                path2 = Path.Combine(path2, "MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics.dll");
                                File.Copy(p, path2, true);
                            }
                        }

                        p = args[1];
                        p = Path.Combine(p, "SSIS");
                        p = Path.Combine(p, "MELMETIX.SSIS.CustomTasks.ConnectionGoogleAnalytics.dll");

                        if (File.Exists(p))
                        {
                            string path2 = Path.Combine(path, "Connections");
                            if (Directory.Exists(path2))
                            {
                                path2 = Path.Combine(path2, "MELMETIX.SSIS.CustomTasks.ConnectionGoogleAnalytics.dll");
                                File.Copy(p, path2, true);
                            }
                        }

						p = args[1];
						p = Path.Combine(p, "SSIS");
						p = Path.Combine(p, "DotNetOpenAuth.dll");

						if(File.Exists(p))
						{
							string path2 = Path.Combine(path, "Connections");
							if(Directory.Exists(path2))
							{
								path2 = Path.Combine(path2, "DotNetOpenAuth.dll");
								File.Copy(p, path2, true);
							}
						}

						p = args[1];
						p = Path.Combine(p, "SSIS");
						p = Path.Combine(p, "Newtonsoft.Json.dll");

						if(File.Exists(p))
						{
							string path2 = Path.Combine(path, "Connections");
							if(Directory.Exists(path2))
							{
								path2 = Path.Combine(path2, "Newtonsoft.Json.dll");
								File.Copy(p, path2, true);
							}
						}


                        p = args[1];
                        p = Path.Combine(p, "SSIS");
                        p = Path.Combine(p, "MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics.dll");

                        if (File.Exists(p))
                        {
                            string path2 = Path.Combine(path, "PipelineComponents");
                            if (Directory.Exists(path2))
                            {
                                path2 = Path.Combine(path2, "MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics.dll");
                                File.Copy(p, path2, true);
                            }
                        }

                        p = args[1];
                        p = Path.Combine(p, "SSIS");
                        p = Path.Combine(p, "MELMETIX.SSIS.CustomTasks.DataReaderGoogleAnalytics.dll");

                        if (File.Exists(p))
                        {
                            string path2 = Path.Combine(path, "PipelineComponents");
                            if (Directory.Exists(path2))
                            {
                                path2 = Path.Combine(path2, "MELMETIX.SSIS.CustomTasks.DataReaderGoogleAnalytics.dll");
                                File.Copy(p, path2, true);
                            }
                        }

						p = args[1];
						p = Path.Combine(p, "SSIS");
						p = Path.Combine(p, "DotNetOpenAuth.dll");

						if(File.Exists(p))
						{
							string path2 = Path.Combine(path, "PipelineComponents");
							if(Directory.Exists(path2))
							{
								path2 = Path.Combine(path2, "DotNetOpenAuth.dll");
								File.Copy(p, path2, true);
							}
						}

						p = args[1];
						p = Path.Combine(p, "SSIS");
						p = Path.Combine(p, "Newtonsoft.Json.dll");

						if(File.Exists(p))
						{
							string path2 = Path.Combine(path, "PipelineComponents");
							if(Directory.Exists(path2))
							{
								path2 = Path.Combine(path2, "Newtonsoft.Json.dll");
								File.Copy(p, path2, true);
							}
						}


						// Only for version 120: registers the connection manager in
						// UpgradeMappings\extensions.xml.
						if(version == "120")
						{
							try
							{
								bool hasChange = false;
								string pathUpData = Path.Combine(path, "UpgradeMappings");
								if(Directory.Exists(pathUpData))
								{
									string pathFileUpData = Path.Combine(pathUpData, "extensions.xml");
									string pathFileUpDataBackUp = Path.Combine(pathUpData, @"extensions_targitbackup_" + DateTime.Now.ToString("yyyyMMdd") + "_" + DateTime.Now.ToString("HHmmss") + ".xml");
									
									if(File.Exists(pathFileUpData))
									{
										XmlDocument doc = new XmlDocument();
										doc.XmlResolver = null;
										doc.Load(pathFileUpData);
										XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
										nsmgr.AddNamespace("ns", doc.DocumentElement.NamespaceURI);

										XmlNode nodeRoot = doc.SelectSingleNode("ns:Extensions/ns:ConnectionManagers", nsmgr);
										if(nodeRoot != null)
										{
											// Set as soon as ConnectionManagers exists, so the
											// file is backed up and rewritten on every install run
											// even if the entry was already present.
											hasChange = true;

											XmlNodeList nodes = nodeRoot.SelectNodes("ns:ConnectionManager", nsmgr);
											XmlNode nodeRemove = null;
											// Removes the first existing entry with this
											// Identifier before appending a fresh one, so repeated
											// installs keep a single entry when there was at most
											// one beforehand.
											foreach(XmlNode n in nodes)
											{
												XmlAttribute att = n.Attributes["Identifier"];
												if(att != null && att.Value == "MELMETIX - Google Analytics")
												{
													nodeRemove = n;
													break;
												}
											}
											if(nodeRemove != null)
											{
												nodeRoot.RemoveChild(nodeRemove);
											}

											// Created in the root namespace so it serializes
											// without a prefix and matches the ns: queries on
											// later runs; the two attributes have no namespace,
											// matching the Identifier lookup by plain name.
											XmlNode cNode = doc.CreateNode(XmlNodeType.Element, "ConnectionManager", doc.DocumentElement.NamespaceURI);
											nodeRoot.AppendChild(cNode);

											XmlAttribute cAtt = doc.CreateAttribute("Model");
											cAtt.Value = ".NET";
											XmlAttribute cAtt2 = doc.CreateAttribute("Identifier");
											cAtt2.Value = "MELMETIX - Google Analytics";
											cNode.Attributes.Append(cAtt);
											cNode.Attributes.Append(cAtt2);

											// CreationName holds the same text as the Identifier
											// attribute.
											XmlNode cNode2 = doc.CreateNode(XmlNodeType.Element, "CreationName", doc.DocumentElement.NamespaceURI);
											cNode2.InnerText = "MELMETIX - Google Analytics";
											cNode.AppendChild(cNode2);
										}

										// Backup and save happen only when the ConnectionManagers
										// element was found; a file lacking it is left as is.
										if(hasChange)
										{
											File.Copy(pathFileUpData, pathFileUpDataBackUp, true);
											doc.Save(pathFileUpData);
										}
									}
								}
							}
							catch
							{
								// Sometimes it will give 'acess denided', but that is no problem, will just not write anything to the file
							}
						}
					}
				}
			}
		}
	}
}
