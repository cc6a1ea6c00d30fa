/*
 * Declares a project-kind enumeration and a plain tag record whose public fields hold a point's
 * raw, scaled and written values alongside its connection, addressing, scaling, limit, logging and
 * scripting settings; every field except the integer id is a string, and the type itself does no
 * parsing or validation.
 */
namespace RalriTor
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 of an unassigned ProjectTypes field matches no
    /// named member.
    /// </summary>
    public enum ProjectTypes
    {
        datalogging = 1,
        billingsystem = 2,
        iecmb = 3,
        dnp3mb = 4,
        unknown = 5,
    }
    public class Tag
    {
        /// <summary>
        /// Only numeric field; it stays 0 until assigned.
        /// </summary>
        public int idTag;
        public string TagRawValue;
        public string TagRawValue_1;
        public string TagRawValue_2;
        public string TagOrderValue;
        public string TagScaleValue;
        public string Value;
        public string Value_1;
        public string TagQlty;
        public string TagWriteValue;
        public string TagTimeStamp;
        public string ConnectionName;
        public string GroupID;
        public string Type;
        public string Order;
        public string Address;
        public string BitNumber;
        public string ScaleX;
        public string ScaleY;
        public string LPF;
        public string Max;
        public string Min;
        public string LW;
        public string LogTimer1;
        public string LogTimer2;
        public string LogTimer3;
        public string Priority;
        public string PriorityNumber;
        public string ScriptEnable;
        public string ScriptString;
        public string Write;
        public string Modbus;
        public string ModBusFunction;
        public string ConnectionType;
        public string TargetConnection;
        public string TargetTag;
        public string TagServerType;
        public string StartAddress;
        public string Quantity;
        public string Value1String;
        public string Value2String;
        public string Name;
        public string TagSlave;
    }
}
