/*
 * Exercises IP Manager's main form end to end, with each test inside a Documents scope so that the
 * program's INI starts empty or as the test writes it and the user's own folder comes back
 * afterwards. A FormDriver holds the form on the test thread, and each dialog answer is queued
 * with Expect before the click that opens that dialog, because the click returns only after the
 * timer has answered and closed it. Device traffic goes through a UdpClient from the TestLink
 * fixture. Dhcp builds the requests and parses the replies, and Dhcp.Receive and FormDriver.Pump
 * keep the form's messages flowing while the test waits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

namespace IPManager.Tests
{
    /// <summary>
    /// The jobs of IP Manager through its own form: the server on the test link, the mapping
    /// table, CSV, the IP mode requests to the device stand-in, the INI, and the port check.
    /// They need root (port 67, the test link) and an X display.
    /// </summary>
    public class IPManagerTests : IClassFixture<TestLink>
    {
        private readonly TestLink link;

        public IPManagerTests(TestLink link)
        {
            this.link = link;
        }

        [Fact]
        public void ServerAnswersMappedMacsWithTheNetworkSettingsAndLogsOthers()
        {
            using (new Documents())
            {
                Documents.Write("02AABBCC0001,198.51.100.50,1", "02AABBCC0002,198.51.100.51,1");
                using (FormDriver ui = new FormDriver())
                using (UdpClient device = link.Client())
                {
                    // Waits until startBtn reads Stop; requests sent before the server runs get no
                    // reply.
                    Assert.True(ui.Started());
                    ui.Expect("NetworkSettings", f =>
                    {
                        NetworkSettings settings = (NetworkSettings)f;
                        settings.gateway.Text = "198.51.100.254";
                        settings.priDNS.Text = "198.51.100.253";
                        settings.secDNS.Text = "198.51.100.252";
                        settings.domainName.Text = "plant.example";
                        settings.okBtn.PerformClick();
                    });
                    ui.Click("netSetupBtn");

                    // Message type 1 asks for an offer; Receive pumps the form for up to five
                    // seconds and returns null if no reply comes.
                    Dhcp.Send(device, 1, "02AABBCC0001");
                    byte[] offer = Dhcp.Receive(device);
                    Assert.Equal("198.51.100.50", Dhcp.YourAddress(offer));
                    // Options parses codes 1, 3, 6 and 54 as addresses and 15 as ASCII; any other
                    // code comes out as hyphenated hex. So the message type byte 2 reads "02", the
                    // lease of four 0xFF bytes reads FF-FF-FF-FF, and the primary and secondary
                    // DNS servers are joined by a comma in that order.
                    Assert.Equal(new Dictionary<int, string>
                    {
                        { 53, "02" }, { 54, "198.51.100.1" }, { 51, "FF-FF-FF-FF" }, { 1, "255.255.255.0" },
                        { 3, "198.51.100.254" }, { 6, "198.51.100.253,198.51.100.252" }, { 15, "plant.example" },
                    }, Dhcp.Options(offer));

                    // Message type 3 must be answered with the same address and message type 5,
                    // shown as "05".
                    Dhcp.Send(device, 3, "02AABBCC0001");
                    byte[] ack = Dhcp.Receive(device);
                    Assert.Equal("198.51.100.50", Dhcp.YourAddress(ack));
                    Assert.Equal("05", Dhcp.Options(ack)[53]);
                    // The Assigned log row is awaited only after the assigned address has been
                    // added on the link.
                    link.AddDeviceAddress("198.51.100.50");
                    Assert.True(FormDriver.Pump(() => ui.Rows("listView1").Any(r => r.EndsWith("|DHCP|02AABBCC0001|Assigned 198.51.100.50"))));

                    // Type 0 writes no magic cookie or option 53, so the request is plain BOOTP;
                    // the reply still carries the gateway as option 3.
                    Dhcp.Send(device, 0, "02AABBCC0002");
                    byte[] bootp = Dhcp.Receive(device);
                    Assert.Equal("198.51.100.51", Dhcp.YourAddress(bootp));
                    Assert.False(Dhcp.Options(bootp).ContainsKey(53));
                    Assert.Equal("198.51.100.254", Dhcp.Options(bootp)[3]);
                    link.AddDeviceAddress("198.51.100.51");
                    Assert.True(FormDriver.Pump(() => ui.Rows("listView1").Any(r => r.EndsWith("|BOOTP|02AABBCC0002|Assigned 198.51.100.51"))));
                    // Table columns run mode, MAC, IP, port and status, in the order the INI
                    // listed the mappings.
                    Assert.Equal(new[] { "DHCP|02AABBCC0001|198.51.100.50|1|", "BOOTP|02AABBCC0002|198.51.100.51|1|" }, ui.Rows("listView2"));

                    Dhcp.Send(device, 1, "02AABBCC00FF");
                    // An unmapped MAC gets no reply, but it is still logged, with an empty last
                    // column.
                    Assert.Null(Dhcp.Receive(device, 1500));
                    Assert.Contains(ui.Rows("listView1"), r => r.EndsWith("|DHCP|02AABBCC00FF|"));

                    // After Stop, even a mapped MAC gets no reply.
                    ui.Click("startBtn");
                    Assert.Equal("Start", ui.Get<Button>("startBtn").Text);
                    Dhcp.Send(device, 1, "02AABBCC0001");
                    Assert.Null(Dhcp.Receive(device, 1000));
                }
            }
        }

        [Fact]
        public void TableTakesNewEntriesEditsDeletesAndAddsALoggedMacButRefusesBadOrKnownMacs()
        {
            using (new Documents())
            {
                Documents.Write("02AABBCC0001,198.51.100.50,1");
                using (FormDriver ui = new FormDriver())
                using (UdpClient device = link.Client())
                {
                    Assert.True(ui.Started());
                    // Mono ends a dialog as soon as its OK button sets the result, so a refused
                    // entry closes the dialog (with Cancel) instead of keeping it open.
                    foreach (string mac in new[] { "02AABBCC01", "02AABBCC00GX", "02AABBCC0001", "02AABBCC0003" })
                    {
                        ui.ExpectInput(mac, "198.51.100.60", "1");
                        ui.Click("newBtn");
                    }
                    Assert.Equal(new[]
                    {
                        "Wrong MAC address: 02AABBCC01",
                        "Enter the MAC address as 12 hexadecimal digits and the IP address as four numbers from 0 to 255.",
                        "MAC address already in the table: 02AABBCC0001",
                    }, ui.Messages);
                    // The accepted entry is listed above the one loaded from the INI.
                    Assert.Equal(new[] { "|02AABBCC0003|198.51.100.60|1|", "|02AABBCC0001|198.51.100.50|1|" }, ui.Rows("listView2"));

                    ui.Expect("InputBox", f =>
                    {
                        ((InputBox)f).ipEdit.Text = "198.51.100.70";
                        ((InputBox)f).okBtn.PerformClick();
                    });
                    // Double-clicking opens the InputBox for row 1. Only the IP is changed, so the
                    // MAC and port stay as they were.
                    ui.DoubleClick("listView2", 1);
                    Assert.Equal("|02AABBCC0001|198.51.100.70|1|", ui.Rows("listView2")[1]);

                    ui.Select("listView2", 0);
                    // Deletes the row chosen just before, which is the entry added above.
                    ui.Click("deleteBtn");
                    Assert.Equal(new[] { "|02AABBCC0001|198.51.100.70|1|" }, ui.Rows("listView2"));

                    Dhcp.Send(device, 1, "02AABBCC0009");
                    // This form's log starts empty, so one row means the request from the unknown
                    // MAC has been logged.
                    Assert.True(FormDriver.Pump(() => ui.Rows("listView1").Length == 1));
                    string offered = null;
                    ui.Expect("InputBox", f =>
                    {
                        InputBox box = (InputBox)f;
                        offered = box.macEdit.Text;
                        box.ipEdit.Text = "198.51.100.71";
                        box.portEdit.Text = "1";
                        box.okBtn.PerformClick();
                    });
                    // Double-clicking a log row opens the InputBox with the logged MAC already
                    // filled in. The new mapping then goes to the top of the table.
                    ui.DoubleClick("listView1", 0);
                    Assert.Equal("02AABBCC0009", offered);
                    Assert.Equal("|02AABBCC0009|198.51.100.71|1|", ui.Rows("listView2")[0]);
                    // Still the three messages from the refused entries, so none of the later
                    // steps raised a message box.
                    Assert.Equal(3, ui.Messages.Count);
                }
            }
        }

        [Fact]
        public void CsvImportTakesGoodLinesAndExportWritesTheTable()
        {
            // A unique name in the temp folder, so that runs side by side don't share the export
            // file.
            string exported = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            using (new Documents())
            using (FormDriver ui = new FormDriver())
            {
                Assert.True(ui.Started());
                // Answered in the file dialog by typing the path and pressing Open.
                ui.ExpectFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "map.csv"));
                ui.Click("importBtn");
                Assert.Equal(new[] { "Wrong MAC address: 0000000000" }, ui.Messages);
                // The bad line is skipped and the good lines are still taken. Imported rows have
                // five columns, with the mode and status left empty.
                Assert.Equal(new[] { "|00A0C9000012|198.51.100.62|2||", "|00A0C9000011|198.51.100.61|1||" }, ui.Rows("listView2"));

                ui.ExpectFile(exported);
                ui.Click("exportBtn");
                // Export writes only MAC, IP and port, in table order.
                Assert.Equal(new[] { "00A0C9000012,198.51.100.62,2", "00A0C9000011,198.51.100.61,1" }, File.ReadAllLines(exported));
                File.Delete(exported);
            }
        }

        [Fact]
        public void CsvImportRefusesALineWithoutANumberAsPort()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            // The first line has no port field at all, so its message ends with an empty port; the
            // second line has a non-numeric port.
            File.WriteAllLines(file, new[] { "00A0C9000013,198.51.100.63", "00A0C9000014,198.51.100.64,a" });
            using (new Documents())
            using (FormDriver ui = new FormDriver())
            {
                Assert.True(ui.Started());
                ui.ExpectFile(file);
                ui.Click("importBtn");
                Assert.Equal(new[] { "Wrong port: ", "Wrong port: a" }, ui.Messages);
                Assert.Empty(ui.Rows("listView2"));
            }
            File.Delete(file);
        }

        [Fact]
        public void ModeButtonsSetTheIPModeOfTheSelectedDevice()
        {
            // At 127.0.0.2: the EIP builder's tests, which run beside these, have theirs at 127.0.0.1 and 127.0.0.4.
            EipDevice.Device device = new EipDevice.Device(IPAddress.Parse("127.0.0.2"));
            // The finally block stops the device even when an assertion fails.
            device.Start();
            try
            {
                using (new Documents())
                {
                    // Both mappings point at the same device address, on ports 1 and 2.
                    Documents.Write("02AABBCC0001,127.0.0.2,1", "02AABBCC0002,127.0.0.2,2");
                    using (FormDriver ui = new FormDriver())
                    {
                        Assert.True(ui.Started());
                        // Each step gives the button, the value the device must then hold and the
                        // status text the table must show: 1 for BOOTP, 2 for DHCP and 0 for
                        // disabled.
                        foreach (var step in new[] { Tuple.Create("enBOOTPBtn", 1u, "BOOTP enabled"), Tuple.Create("enDHCPBtn", 2u, "DHCP enabled"), Tuple.Create("disableBtn", 0u, "BOOTP/DHCP disabled") })
                        {
                            // Row 0 is selected again before each button, so every request targets
                            // the port 1 mapping.
                            ui.Select("listView2", 0);
                            ui.Click(step.Item1);
                            Assert.Equal(step.Item2, device.ConfigurationControl);
                            Assert.EndsWith("|" + step.Item3, ui.Rows("listView2")[0]);
                        }

                        // The device has one TCP/IP interface: port 2 is refused.
                        ui.Select("listView2", 1);
                        ui.Click("enBOOTPBtn");
                        // The last step left the value at 0, so 0 here means the refused request
                        // changed nothing.
                        Assert.Equal(0u, device.ConfigurationControl);
                        Assert.EndsWith("|Enable BOOTP failed", ui.Rows("listView2")[1]);
                    }
                }
            }
            finally
            {
                device.Stop();
            }
        }

        [Fact]
        public void SettingsAndTableAreBackAfterARestart()
        {
            // Both forms run inside one Documents scope, so the INI written when the first form
            // closes is the one the second form reads.
            using (new Documents())
            {
                using (FormDriver ui = new FormDriver())
                {
                    Assert.True(ui.Started());
                    ui.Expect("NetworkSettings", f =>
                    {
                        NetworkSettings settings = (NetworkSettings)f;
                        settings.submask.Text = "255.255.0.0";
                        settings.gateway.Text = "198.51.100.254";
                        settings.priDNS.Text = "198.51.100.253";
                        settings.secDNS.Text = "198.51.100.252";
                        settings.domainName.Text = "plant.example";
                        settings.okBtn.PerformClick();
                    });
                    ui.Click("netSetupBtn");
                    ui.ExpectInput("02AABBCC0005", "198.51.100.65", "1");
                    ui.Click("newBtn");
                }
                // The new form reads back the subnet mask, gateway, DNS servers, domain name and
                // table saved from the first.
                using (FormDriver ui = new FormDriver())
                {
                    Assert.True(ui.Started());
                    MainForm form = ui.Form;
                    Assert.Equal(new[] { "255.255.0.0", "198.51.100.254", "198.51.100.253", "198.51.100.252", "plant.example", TestLink.Adapter },
                        new[] { form.submask, form.gateway, form.primaryDNS, form.secondDNS, form.domainName, form.networkInterface });
                    Assert.Equal(new[] { "|02AABBCC0005|198.51.100.65|1|" }, ui.Rows("listView2"));
                }
            }
        }

        [Fact]
        public void ProgramSaysSoAndEndsWhenPort67IsTaken()
        {
            // Binds port 67 before starting the program, so that the program's own bind fails.
            using (new UdpClient(new IPEndPoint(IPAddress.Any, 67)))
            {
                // Runs the built program in a separate process under mono, passing the en-US
                // culture argument.
                ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IPManager.exe") + "\" en-US")
                {
                    UseShellExecute = false,
                };
                using (Process program = Process.Start(start))
                {
                    try
                    {
                        // The window is found by its title through X11, waiting up to 30 seconds
                        // for it to appear.
                        Assert.True(FormDriver.Pump(() => X11Window.Exists("Port error"), 30000));
                        Assert.True(X11Window.Close("Port error"));
                        // Closing the message must end the program within ten seconds with exit
                        // code 0.
                        Assert.True(program.WaitForExit(10000));
                        Assert.Equal(0, program.ExitCode);
                    }
                    finally
                    {
                        // Kills the program if an assertion failed first, so it doesn't keep
                        // running after the test.
                        if (!program.HasExited)
                        {
                            program.Kill();
                        }
                    }
                }
            }
        }
    }
}
