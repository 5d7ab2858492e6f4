using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Xml;

namespace MELMETIX.SSIS.CustomTasks.Enumeration
{
	/// <summary>
	/// 	SSIS Task displaying in Control Flow pane of Business Intelligence Development Studio.
	///		Task Editor can be opened by double clicking on this task. 
	/// </summary>
	[DtsTask(
	DisplayName = "MELMETIX Enumeration Task",
	Description = "Provides centralized management, creation and population of simple text lookup tables for nondescriptive data values",
	UITypeName = "MELMETIX.SSIS.CustomTasks.Enumeration.EnumerationUI, MELMETIX.SSIS.CustomTasks.Enumeration, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=787d85345114c88c",
	IconResource = "MELMETIX.SSIS.CustomTasks.Enumeration.Resources.EnumerationTransparent.ico"
	)]
	public class EnumerationTask : Task, IDTSComponentPersist
	{
		/// <summary>
		/// Holds all persisted settings; built empty in the constructor so it is never null before
		/// LoadFromXML runs.
		/// </summary>
		public EnumerationData EnumData;

		public EnumerationTask()
		{
			EnumData = new EnumerationData();
		}

		//
		//	Method 'Validate'
		//
		/// <summary>
		/// The Validate method lets developers provide custom validation of task 
		/// property settings. 
		///	</summary>
		public override DTSExecResult Validate(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents componentEvents, IDTSLogging log)
		{
			/*
			 * 	Task must have Connection Manager selected.
			 */

			if (String.IsNullOrEmpty(EnumData.ConnectionManagerId))
			{
				// Only a missing id is checked here; an id that matches no connection manager
				// still passes and fails later in Execute.
				componentEvents.FireError(0, "Enumeration Task", "A Connection Manager must be selected", "", 0);
				return DTSExecResult.Failure;
			}

			return DTSExecResult.Success;
		}

		//
		//	Method 'Execute'
		//
		//	Called when task is executed.
		//
		/// <summary>
		/// The Execute method is called by the runtime to execute the task. 
		///	Place the code to be executed in this method.
		///	</summary>
		public override DTSExecResult Execute(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents componentEvents, IDTSLogging log,
			object transaction
			)
		{
			//	Call base Execute method
			//
			DTSExecResult enumResult = base.Execute(connections, variableDispenser, componentEvents, log, transaction);

			//	If base Execute was successful
			//	Execute task
			//
			if (enumResult == DTSExecResult.Success)
			{
				// The connection lookup in EnumerationData walks this collection, so it must be
				// set before EnumData.Execute is called.
				EnumData.Connections = connections;
				if (!EnumData.Execute(componentEvents))
				{
					enumResult = DTSExecResult.Failure;
				}
			}

			return enumResult;
		}

		/// Description:
		///		Loads task from xml
		/// 
		/// Arguments:
		///		node - xml node that describes task
		/// 
		/// Returns:
		///		void

		//
		//	Method 'LoadFromXML'
		//
		//	Read edited data from SSIS Package XML.
		//
		/// <summary>
		/// The LoadFromXML method is called by the runtime engine when SSIS package is loaded. 
		/// The method should load task properties to persist package properties.
		/// </summary>
		public void LoadFromXML(XmlElement node, IDTSInfoEvents infoEvents)
		{
			// Loading appends to the existing enumeration list rather than replacing it.
			EnumData.LoadFromXml(node);
		}

		/// Description:
		///		Saves the task to xml
		/// 
		/// Arguments:
		///		doc - xml document to which task needs to be written
		///		
		/// Returns:
		///		void

		//
		//	Method 'SaveToXML'
		//
		//	Saved edited data to SSIS Package XML.
		//
		/// <summary>
		/// The SaveToXML method is called by the runtime engine when SSIS package is saved. 
		/// The method should save task properties to persist package properties.
		/// </summary>
		public void SaveToXML(XmlDocument doc, IDTSInfoEvents infoEvents)
		{
			// SaveToXml adds a root "enumerationtask" tag, the same root LoadFromXml queries with
			// absolute paths.
			EnumData.SaveToXml(doc);
		}

	}
}
