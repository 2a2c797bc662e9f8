using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PingTest;

namespace PingTestExample
{
    /// <summary>
    /// Does what the ping tool's list window does with its add-IP dialog: opens it on the listed addresses
    /// and, after OK, adds the new address to the list and prints the list.
    /// Usage: PingTestExample.exe [IP ...]
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            List<ResultInfo> list = args.Select((ip, i) => new ResultInfo { IPAddress = ip, sortNum = i }).ToList();
            using (AddNewIPForm form = new AddNewIPForm(list))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    list.Add(new ResultInfo { IPAddress = form.AddIPAddress(), sortNum = list.Count });
                }
            }
            foreach (ResultInfo info in list)
            {
                Console.WriteLine(info.sortNum + " " + info.IPAddress);
            }
        }
    }
}
