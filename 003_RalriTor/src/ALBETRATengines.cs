/*
 * Holds one energy meter's settings and readings as plain auto-properties with no behaviour.
 * EnergyMeter groups connection values, enable and logging flags, DLMS text settings and a set of
 * EmTag readings such as Kw_import, Kvar_total and Irradiance. Each EmTag pairs a text value with
 * its own timestamp, message and Decimal scale, so every reading can carry its own status.
 */
using System;
using System.Web;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.IO.Ports;
using System.Windows.Forms;


using MySql.Data.MySqlClient;


using System.Xml.Serialization;


namespace RalriTor
{
    public class EnergyMeter
    {
        public byte DeviceID { get; set; }
        public string Name { get; set; }
        public string NameText { get; set; }
        public string IPaddress { get; set; }
        public int Port { get; set; }
        public int ID { get; set; }
        public bool Comm { get; set; }
        public bool Enabled { get; set; }
        public bool LogEnabled { get; set; }
        public string Type { get; set; }
        public Int16 CommFilter { get; set; }


        public string Message { get; set; }
        /// <summary>
        /// Every EmTag property is created together with the meter, so code can set Kw_export.Value
        /// or Irradiance.Timestamp straight away without a null check.
        /// </summary>
        public EmTag Kw_export { get; set; } = new EmTag();
        public EmTag Kw_import { get; set; } = new EmTag();
        public EmTag Kw_total { get; set; } = new EmTag();

        public EmTag Kvar_export { get; set; } = new EmTag();
        public EmTag Kvar_import { get; set; } = new EmTag();
        public EmTag Kvar_total { get; set; } = new EmTag();

        public EmTag Kw_import_day { get; set; } = new EmTag();
        public EmTag Kw_import_night { get; set; } = new EmTag();

        public EmTag Irradiance { get; set; } = new EmTag();
        public EmTag AmbientTemp { get; set; } = new EmTag();
        public EmTag ModuleTemp { get; set; } = new EmTag();

        public EmTag PPCSetpoint { get; set; } = new EmTag();
        public EmTag Curtailment { get; set; } = new EmTag();

        public bool UTC { get; set; }
        public string Timestamp { get; set; }
        public string PeakHour { get; set; }
        public string PFsign { get; set; }
        public string DLMS_ComPort { get; set; }
        public string DLMS_Protocol { get; set; }
        public string DLMS_Authentication { get; set; }


        public string Password { get; set; }

        public string DLMS_ClientAddress { get; set; }
        public string DLMS_ServerAddress { get; set; }
        public string DLMS_Refernceing { get; set; }

        public string DLMS_LogicalName { get; set; }
        public string DLMS_SerialNum { get; set; }
        public string DLMS_Wrap { get; set; }
        public string DLMS_ShortName { get; set; }
        public bool DLMS_Ready { get; set; }

    }

    /// <summary>
    /// Only auto-properties: strings start null, while Address, offset and Scale start at zero, and
    /// nothing in this class applies Scale to Value.
    /// </summary>
    public class EmTag
    {
        public ushort Address { get; set; }
        public ushort offset { get; set; }
        public string Value { get; set; }
        public string Timestamp { get; set; }
        public string Message { get; set; }
        public Decimal Scale { get; set; }
        public string DLMSRunTime { get; set; }
        public string DLMSHistorical { get; set; }

    }
}
