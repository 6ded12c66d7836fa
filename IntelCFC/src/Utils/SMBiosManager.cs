/*
 * Reads the raw SMBIOS firmware table from Windows and splits it into one record per structure,
 * which callers can list, filter by type or log. The constructor does all the reading once,
 * through GetSystemFirmwareTable. GetNextTable walks the byte buffer one structure at a time,
 * copying the formatted area and collecting the trailing null-terminated strings. The parsed list
 * is the only shared state. Print sorts it in place, so the order GetAllTables returns depends on
 * whether Print ran first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Intel.CFC.Utils
{
    public class SMBiosManager
    {
        /// <summary>
        /// Passed as the firmware table provider signature to both GetSystemFirmwareTable calls.
        /// </summary>
        private static int RSMB = 1381190978; //ASCII "RSMB"
        List<SMBiosTable> tables = new List<SMBiosTable>();

        public SMBiosManager()
        {
            GetSMBiosTables();
        }

        public void Print()
        {
            // Sorts the shared list in place by type only, ignoring handle; List.Sort does not
            // keep the original order of structures that share a type.
            tables.Sort(delegate(SMBiosTable t1,
                                 SMBiosTable t2)
            {
                return t1.type.CompareTo(t2.type);
            });

            string str = "";
            foreach (SMBiosTable t in tables)
            {
                str += t.ToString();
            }
            LogManager.Instance.LogString(str);
        }

        private void GetSMBiosTables()
        {
            tables.Clear();

            // The first call passes no buffer and only asks for the size needed; a result of zero
            // or less leaves the list empty.
            int buffSize = NativeMethods.GetSystemFirmwareTable(RSMB, 0, IntPtr.Zero, 0);

            if (buffSize > 0)
            {
                IntPtr ptrToTableData = Marshal.AllocHGlobal(buffSize);
                NativeMethods.GetSystemFirmwareTable(RSMB, 0, ptrToTableData, buffSize);

                Byte[] tableData = new Byte[buffSize];
                Marshal.Copy(ptrToTableData, tableData, 0, buffSize);
                Marshal.FreeHGlobal(ptrToTableData);

                // Skips the 8-byte header that the Windows RSMB buffer places before the first
                // SMBIOS structure.
                int dataIdx = 8;


                while (dataIdx < tableData.Length)
                {
                    // A malformed or truncated structure that throws ends parsing, and the
                    // structures already read are kept.
                    try
                    {
                        SMBiosTable nextTable = GetNextTable(ref tableData, ref dataIdx);
                        tables.Add(nextTable);
                        // Type 127 is the SMBIOS end-of-table structure, so nothing after it is
                        // parsed.
                        if (nextTable.type == 127)
                        {
                            break;
                        }
                    }
                    catch (Exception)
                    {
                        break;
                    }
                }
            }
        }

        public List<SMBiosTable> GetAllTables()
        {
            // Returns the live list rather than a copy, so a caller's changes alter the manager's
            // state.
            return this.tables;
        }

        public List<SMBiosTable> GetTablesByType(byte type)
        {
            return this.tables.FindAll(x => x.type == type);
        }

        /// <summary>
        /// Reads one structure starting at idx and leaves idx on the first byte of the next.
        /// Example: len 0x18 at idx 8 copies bytes 8 to 31 and moves idx to 32; a strings area of
        /// 'A','b',0,'C',0,0 adds "Ab" and "C" and ends with idx at 38. A structure with no
        /// strings, whose area is just 0,0, yields one empty string.
        /// </summary>
        private SMBiosTable GetNextTable(ref byte[] buffer, ref int idx)
        {
            SMBiosTable table = new SMBiosTable();
            table.type = buffer[idx];
            table.len = buffer[idx + 1];
            table.handle = BitConverter.ToInt16(buffer, idx + 2);

            // The copy includes the type, length and handle bytes, so formattedData offsets match
            // the SMBIOS field offsets.
            table.formattedData = new byte[table.len];
            System.Array.Copy(buffer, idx, table.formattedData, 0, table.len);
            idx += table.len;

            do
            {
                string str = "";
                while (buffer[idx] != 0 && idx < buffer.Length)
                {
                    str += Convert.ToChar(buffer[idx]);
                    idx++;
                }
                table.strings.Add(str);
                idx++;
            } while (idx < buffer.Length && buffer[idx] != 0);

            idx++;

            return table;
        }
    }

    public class SMBiosTable
    {
        public byte type { get; set; }

        public byte len { get; set; }

        public Int16 handle { get; set; }

        public byte[] formattedData { get; set; }

        public List<string> strings = new List<string>();

        public override string ToString()
        {
            string str = "";
            str += "Type " + this.type + "\r\n";
            int i = 0;
            foreach (byte b in this.formattedData)
            {
                // Each line pairs a byte's offset within the formatted area with its value, both
                // in hex.
                str += " 0x" + i.ToString("X2") + ":" + b.ToString("X2") + "\r\n";
                i++;
            }
            i = 0;
            foreach (string stringT in this.strings)
            {
                // Numbering starts at 1, matching SMBIOS string references, where 0 means no
                // string.
                i++;
                str += "string" + i.ToString() + ": " + stringT + "\r\n";
            }

            return str;
        }
    }
}
