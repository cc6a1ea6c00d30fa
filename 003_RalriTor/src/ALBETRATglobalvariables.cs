/*
 * Declares the record types passed around the program as public fields, nearly all of them text:
 * Port and AlbetraConnection for link settings, Tag for one polled value, plus database, log
 * timer, alarm and script records. None of these classes has methods. Parsing of the numeric
 * strings happens in the code that reads them, such as the PMMTConverter readers that fill a Tag.
 * StringExtensions adds FirstCharToUpper to strings.
 */
using System;
using System.Linq;
using System.Web;



namespace RalriTor
{
    /// <summary>
    /// Settings for one link, with every value kept as text, including numbers such as PortTCPPort,
    /// PortBuadrate and PortTimeout; nothing here parses or checks them.
    /// </summary>
    public class Port
    {
        public string PortID;
        public string PortName;
        public string PortEnable;
        public string PortType;

        public string PortIP;
        public string PortSubNet;
        public string PortGateWay;
        public string PortDNS1;
        public string PortDNS2;
        public string PortTCPPort;

        public string PortIDl;
        public string PortCOM;
        public string PortBuadrate;
        public string PortParity;
        public string PortNBits;
        public string PortStopBit;
        public string PortFlowCtrl;

        public string PortInterface;

        public String PortTimeout;
        public string PortSSID;
        public string PortWIfIPassWord;

    }

    /// <summary>
    /// AlbetraConnectionBusy starts false and AlbetraConnectionsElapsed starts as "0". The other string
    /// fields start null.
    /// </summary>
    public class AlbetraConnection
    {
        public string idAlbetraConnections;
        public string AlbetraConnectionQlty;
        /// <summary>
        /// A Port record; it starts null and nothing in this class sets it.
        /// </summary>
        public Port port;

        public string AlbetraConnectionName;
        public string AlbetraConnectionProtocol;
        public string AlbetraConnectionParent;
        public string AlbetraConnectionStatus;
        public string AlbetraConnectionEnable;

        public string AlbetraConnectionPortName;

        public string AlbetraConnectionIP;
        public string AlbetraConnectionSubNet;
        public string AlbetraConnectionGateWay;
        public string AlbetraConnectionDNS1;
        public string AlbetraConnectionDNS2;
        public string AlbetraConnectionPort;
        public string AlbetraConnectionTYPE;

        public string AlbetraConnectionIDl;
        public string AlbetraConnectionCOM;
        public string AlbetraConnectionBuadrate;
        public string AlbetraConnectionParity;
        public string AlbetraConnectionNBits;
        public string AlbetraConnectionStopBit;

        public string AlbetraConnectionTimeout;
        public string AlbetraConnectionReadTimeout;
        public string AlbetraConnectionscol1;
        public string AlbetraConnectionscol2;
        public string AlbetraConnectionscol3;
        public string AlbetraConnectionscol4;
        public string AlbetraConnectionscol5;
        /// <summary>
        /// Unlike most fields these cycle counts are int and start at 0.
        /// </summary>
        public int AlbetraConnectionCycle;
        public int AlbetraConnectionReadCycle;
        public bool AlbetraConnectionBusy = false;
        public string AlbetraConnectionStringValue_1;
        public string AlbetraConnectionStringValue_2;
        public string AlbetraConnectionsElapsed = 0.ToString();

        public Int32 HeighPerrityModeNumber = 0;
        public bool HeighPerrityMode = false;

    }

    /// <summary>
    /// One polled value. The PMMTConverter readers take Order, LW, ScaleX, ScaleY and BitNumber
    /// from it and write TagRawValue, Order, TagScaleValue and Value. The value fields start as "0"
    /// text, so a tag that was never read shows 0 instead of null.
    /// </summary>
    public class Tag
    {
        public int idTag;
        public string TagQlty;
        /// <summary>
        /// Holds the decoded value as text, before any byte reordering or scaling.
        /// </summary>
        public string TagRawValue = 0.ToString();

        public string TagRawValue_1 = 0.ToString();

        public string TagRawValue_2 = 0.ToString();

        public string TagOrderValue = 0.ToString();

        /// <summary>
        /// After a read it holds the scaled number, or for bitfield reads the reordered integer
        /// whose bit is tested.
        /// </summary>
        public string TagScaleValue = 0.ToString();

        public string TagWriteValue;

        /// <summary>
        /// Final reading as text: the scaled number, or "1"/"0" for coils and bitfields.
        /// </summary>
        public string Value = 0.ToString();

        public string Value_1 = 0.ToString();

        public string TagTimeStamp;

        public string ConnectionName;

        public string GroupID;

        public string Type;
        /// <summary>
        /// A reader expects a byte order code here, such as "ABCD", and overwrites it with the
        /// reordered number (or "1"/"0" for a coil), so the code has to be set again before the
        /// same Tag is read again.
        /// </summary>
        public string Order;
        public string Address;
        /// <summary>
        /// Parsed as a short by the bitfield readers. Indexes 0..15 give a usable mask, and 0..31 for a 32-bit bitfield.
        /// </summary>
        public string BitNumber;
        /// <summary>
        /// In the readers ScaleY multiplies and ScaleX divides the reordered value: 1234 with
        /// ScaleY "1" and ScaleX "10" gives 123.4.
        /// </summary>
        public string ScaleX;
        public string ScaleY;
        public string LPF;
        public string Max;
        public string Min;
        /// <summary>
        /// The 32-bit integer, bitfield and Float32 readers pass RegisterOrder.HighLow when this is
        /// "1" and LowHigh for any other value, null included.
        /// </summary>
        public string LW; //New for Little Big endean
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

        //for ALBETRA METER Read Channels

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

    public class AlbetraDatabases
    {
        public string DB_Name;
        public string DB_Type;
        public string DB_string;
        public string DB_Status;
    }

    /// <summary>
    /// The two int counters start at 0 and LogTimerLastLog_1 starts at DateTime.MinValue.
    /// </summary>
    public class LogTimer
    {
        public string LogTimerName;
        public string LogTimeInetrtval;
        public string LogTimerStatus;
        public string LogTimerSQL;
        public string LogTimerSQLFields;
        public string LogTimerSQLvalues;
        public bool LogTimerZeroBased;


        public int LogTimerCountDown = 0;
        public int LogTimerDealy = 0;
        public DateTime LogTimerLastLog_1 = new DateTime();
    }

    /// <summary>
    /// Every alarm field, including number, priority and acknowledgement time, is stored as text.
    /// </summary>
    public class AlbetraAlarm
    {
        public string AlbetraAlarmsUniqID;
        public string AlbetraAlarmsNumber;
        public string AlbetraAlarmsTag;
        public string AlbetraAlarmsCondition;
        public string AlbetraAlarmsValue;
        public string AlbetraAlarmsPriority;
        public string AlbetraAlarmsMessage;
        public string AlbetraAlarmsComments;
        public string AlbetraAlarmsAck;
        public string AlbetraAlarmsAckTimeStamp;
        public string AlbetraAlarmsAckUser;
        public string AlbetraAlarmsPrvisEvent;
    }

    /// <summary>
    /// AlbetraScriptsObject is typed only as object; the three int fields start at 0.
    /// </summary>
    public  class AlbetraScript
    {
        public string AlbetraScriptsName;
        public string AlbetraScriptsEvent;
        public string AlbetraScriptsTimer;
        public string AlbetraScriptsType;
        public string AlbetraScriptsCode;
        public string AlbetraScriptsAssamblies;
        public System.Object AlbetraScriptsObject;
        public string AlbetraScriptsOption1;
        public string AlbetraScriptsOption2;
        public string AlbetraScriptsOption3;
        public string AlbetraScriptsOption4;
        public int TimerValue = 0;
        public int OnOfMinutes = 0;
        public int OnOfMinutesSetting = 0;
    }

    public static class StringExtensions
    {
        /// <summary>
        /// A null input throws ArgumentNullException and "" throws ArgumentException. Otherwise the
        /// first character is upper-cased with the current culture and the rest is kept, so "kw"
        /// gives "Kw".
        /// </summary>
        public static string FirstCharToUpper(this string input)
        {
            // Return capitalized version of the string on 
            // which the method is invoked
            switch (input)
            {
                case null: throw new ArgumentNullException(nameof(input));
                case "": throw new ArgumentException($"{nameof(input)} cannot be empty", nameof(input));
                default:
                    return input.First().ToString().ToUpper() + input.Substring(1);
            }
        }
    }
}
