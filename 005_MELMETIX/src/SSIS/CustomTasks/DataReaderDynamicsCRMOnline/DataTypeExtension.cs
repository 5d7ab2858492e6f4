/*
 * Maps the data type name that CRM attribute metadata reports in OrgName to the .NET type used
 * both to create SSIS output columns and to convert row values. Names match exactly and
 * case-sensitively, and a null result means the attribute has no mapped type.
 */
using System;

using CRMLib;
namespace MELMETIX.SSIS.CustomTasks.DataReaderDynamicsCRMOnline
{
    public static class DataTypeExtension
    {
        /// <summary>
        /// Example: "Money" gives typeof(double), which DataRecordTypeToBufferType turns into DT_R8
        /// and PrimeOutput parses with en-US number formatting.
        /// </summary>
        public static Type GetDataType(this CRMLib.IDatatype dataType)
        {
            Type returnValue;
            switch(dataType.OrgName)
            {
                // Picklist, EntityName, State and Status are all handled as int.
                case "Picklist":
                    returnValue = typeof(int);
                    break;
                case "Virtual":
                    returnValue = null;
                    break;
                // Uniqueidentifier, Lookup, Owner and Customer are all handled as strings, so
                // their columns become DT_WSTR rather than DT_GUID.
                case "Uniqueidentifier":
                    returnValue = typeof(string);
                    break;
                case "String":
                    returnValue = typeof(string);
                    break;
                case "Double":
                    returnValue = typeof(double);
                    break;
                case "Integer":
                    returnValue = typeof(int);
                    break;
                case "Money":
                    returnValue = typeof(double);
                    break;
                case "Lookup":
                    returnValue = typeof(string);
                    break;
                case "DateTime":
                    returnValue = typeof(DateTime);
                    break;
                case "Boolean":
                    returnValue = typeof(Boolean);
                    break;
                case "Memo":
                    returnValue = typeof(string);
                    break;
                // Decimal shares double with Double and Money, so it also gets a DT_R8 column.
                case "Decimal":
                    returnValue = typeof(Double);
                    break;
                case "Owner":
                    returnValue = typeof(string);
                    break;
                case "EntityName":
                    returnValue = typeof(int);
                    break;
                case "State":
                    returnValue = typeof(int);
                    break;
                case "Status":
                    returnValue = typeof(int);
                    break;
                case "BigInt":
                    returnValue = typeof(Int64);
                    break;
                case "PartyList":
                    returnValue = null;
                    break;
                case "ManagedProperty":
                    returnValue = null;
                    break;
                case "Customer":
                    returnValue = typeof(string);
                    break;
                // Any name not listed yields null, the same as the explicit Virtual, PartyList and
                // ManagedProperty cases.
                default:
                    returnValue = null;
                    break;
            }
            return returnValue;
        }
    }
}
