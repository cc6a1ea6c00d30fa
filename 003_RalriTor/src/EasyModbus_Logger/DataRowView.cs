/*
 * Mutable holder for one row: an index, a format, and value text and raw text.
 */
using System;

namespace EasyModbus_Logger
{
   public class DataRowView
   {
      public int index = 0;
   public String Format = ""; 
   public String value = "0";
   public String Rawvalue = "0";
   public DataRowView()
   {

   }
   }
}
