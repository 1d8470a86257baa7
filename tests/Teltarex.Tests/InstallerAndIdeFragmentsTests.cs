/*
 * Exercises installer and IDE pieces directly, without the installer engine or an IDE host. It
 * covers archive extraction with overwrite events, a child process started through reflection,
 * device feature and memory-size rules, the fuse checker, kit and tool mode properties, module
 * settings and a connection monitor. Private stub classes at the end supply hand-built property
 * groups, address spaces, a kit that answers every text command with one fixed reply, and a
 * monitor that reports a connection each time StartListening runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using SevenZip;
using SharpCompress.Common;
using SharpCompress.Writers;
using Teltarex.Programming;
using Teltarex.Studio.Services;
using Teltarex.Studio.Services.Device;
using Teltarex.VsIde.AvrStudio.Debugging.Programming;
using Teltarex.VsIde.AvrStudio.Services.DeviceService;
using Teltarex.VsIde.AvrStudio.Services.KitCommunication.KitCommunicationService.CommonInterfaces;
using Teltarex.VsIde.AvrStudio.Services.KitCommunication.KitCommunicationService.KitConnectionMonitors;
using Teltarex.VsIde.AvrStudio.Services.TargetService;
using Teltarex.VsIde.AvrStudio.Services.TargetService.TCF.Services;
using Xunit;

namespace Teltarex.Tests
{
    /// <summary>The installer custom actions (004, 015) and the IDE fragments (002, 020, 032, 033).</summary>
    public class InstallerAndIdeFragmentsTests
    {
        // The archive beside the MSI is unpacked with the calls of 004/015's UnzipArchive (their Session
        // comes from the installer engine, which cannot run here). No managed 7z writer exists, so the archive
        // is a zip under the .7z name: the extractor finds the format from the content.
        [Fact]
        public void ExtractContentUnpacksTheArchiveBesideTheMsiAndReportsOverwrites()
        {
            // A random folder name under the temp path keeps repeated or parallel runs apart; the
            // whole folder is deleted at the end.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string archive = Path.Combine(dir, "pack.7z");
            // The zip is only complete once the writer is disposed, so both using blocks close
            // before the extractor opens the file.
            using (var stream = File.Create(archive))
            using (var writer = WriterFactory.Open(stream, ArchiveType.Zip, new WriterOptions(CompressionType.Deflate)))
            {
                // An entry with a folder part checks that extraction creates the packs subfolder
                // below the target.
                writer.Write("packs/index.xml", new MemoryStream(Encoding.UTF8.GetBytes("<index/>")));
                writer.Write("readme.txt", new MemoryStream(Encoding.UTF8.GetBytes("new")));
            }

            // A readme.txt with different content already on disk makes that entry collide, which
            // should raise FileExists; the test expects the archive's content to win.
            File.WriteAllText(Path.Combine(dir, "readme.txt"), "old");
            var log = new List<string>();
            // SetLibraryPath is a static setting on SevenZipBase, so it is set before the
            // extractor is created and stays set for the rest of the process.
            SevenZipBase.SetLibraryPath(Path.Combine(dir, "7z.dll"));
            using (var extractor = new SevenZipExtractor(archive))
            {
                // Handlers are attached before ExtractArchive so the log keeps the event order;
                // FileExists is cut down to a bare file name, while the other events log the entry
                // name as stored, folder part included.
                extractor.FileExists += (s, e) => log.Add("exists " + Path.GetFileName(e.FileName));
                extractor.FileExtractionStarted += (s, e) => log.Add("start " + e.FileInfo.FileName);
                extractor.FileExtractionFinished += (s, e) => log.Add("done " + e.FileInfo.FileName);
                extractor.ExtractArchive(dir);
            }

            Assert.Equal("<index/>", File.ReadAllText(Path.Combine(dir, "packs", "index.xml")));
            Assert.Equal("new", File.ReadAllText(Path.Combine(dir, "readme.txt")));
            // Entries come in archive order, each as start then done, with exists between them
            // only for the entry that collided with an existing file.
            Assert.Equal(new[] { "start packs/index.xml", "done packs/index.xml", "start readme.txt", "exists readme.txt", "done readme.txt" }, log);
            Directory.Delete(dir, true);
        }

        // 004 RunProcess: a child that writes more than a pipe holds must not block the install.
        [Fact]
        public void RunProcessReturnsTheExitCodeOfAChildWithMuchOutput()
        {
            // RunProcess is private and static, so it is reached by reflection with a null target;
            // the third argument is passed as null.
            var run = typeof(PackCustomAction.CustomActions).GetMethod("RunProcess", BindingFlags.NonPublic | BindingFlags.Static);
            // The shell writes 300000 bytes to stdout, then 300000 to stderr, then exits with 3;
            // running it on a worker task lets a hang show up as a timeout instead of stopping the
            // test run.
            var task = Task.Run(() => (int)run.Invoke(null, new object[] { "/bin/sh", "-c \"head -c 300000 /dev/zero; head -c 300000 /dev/zero >&2; exit 3\"", null }));
            // Wait returns false after 30 seconds, so a child stuck on a full output stream fails
            // the test rather than blocking it.
            Assert.True(task.Wait(30000));
            // The shell's exit code 3 must come back unchanged as the method's int result.
            Assert.Equal(3, task.Result);
        }

        // 002: the name is lower-cased, the SAMB11/SAM4L/SAMD20 rules still apply.
        [Theory]
        [InlineData("ATSAM4LC4C.xml", true, true)]
        [InlineData("ATSAMB11G18A.xml", false, false)]
        public void DeviceResolvesArmFeaturesFromItsName(string file, bool customCounter, bool flashBanking)
        {
            // No address spaces are needed because only the file name and family drive these
            // features; per the cases, SAM4L gets a custom program counter and flash banking,
            // SAMB11 gets neither, and both get debugging without interrupts.
            var device = new Device(file, new IAddressSpace[0]) { Family = "SAM" };
            Assert.True(device.HasFeature(FeatureTypes.DebuggingNoInterrupts));
            Assert.Equal(customCounter, device.HasFeature(FeatureTypes.CustomProgramCounter));
            Assert.Equal(flashBanking, device.HasFeature(FeatureTypes.FlashBanking));
        }

        /// <summary>
        /// The UPDI_INTERFACE group's HV_IMPLEMENTATION decides the case: 1 makes the UPDI pin not
        /// configurable, 0 keeps it configurable, and the tinyAVR device reports debugging either
        /// way.
        /// </summary>
        [Theory]
        [InlineData("1", false)]
        [InlineData("0", true)]
        public void AvrDeviceUpdiPinIsConfigurableUnlessHvImplementationIsOne(string hv, bool configurable)
        {
            var updi = new Group { Name = "UPDI_INTERFACE", Properties = new[] { new Prop { Name = "HV_IMPLEMENTATION", Value = hv } } };
            var device = new Device("ATtiny817.xml", new IAddressSpace[0]) { Family = "tinyAVR", PropertyGroups = new List<IPropertyGroup> { updi } };
            Assert.True(device.HasFeature(FeatureTypes.Debugging));
            Assert.Equal(configurable, device.HasFeature(FeatureTypes.ConfigurableUpdiPin));
        }

        [Fact]
        public void DeviceMemorySizeCountsOverlapsOnceLeavesOutMappedAndExternalAndPrefersIram()
        {
            // Worked size: FLASH spans 0 to 0x1000 and BOOT spans 0x800 to 0x1800, overlapping by
            // 0x800, so their union is 0x1800; MAPPED_PROGMEM and the external EXT segment add
            // nothing.
            var prog = new Space
            {
                Id = "prog",
                MemorySegments = new List<IMemorySegment>
                {
                    new MemorySegment { Type = "flash", Name = "FLASH", Start = 0, Size = 0x1000 },
                    new MemorySegment { Type = "flash", Name = "BOOT", Start = 0x800, Size = 0x1000 },
                    new MemorySegment { Type = "flash", Name = "MAPPED_PROGMEM", Start = 0x8000, Size = 0x1000 },
                    new MemorySegment { Type = "flash", Name = "EXT", Start = 0x10000, Size = 0x1000, IsExternal = true },
                }
            };
            // SRAM alone would give 0x1000, but the IRAM segment is present, so the expected data
            // size is IRAM's 0x100 rather than the union.
            var data = new Space
            {
                Id = "data",
                MemorySegments = new List<IMemorySegment>
                {
                    new MemorySegment { Type = "ram", Name = "SRAM", Start = 0x100, Size = 0x1000 },
                    new MemorySegment { Type = "ram", Name = "IRAM", Start = 0x200, Size = 0x100 },
                }
            };
            var device = new Device("ATmega4809.xml", new IAddressSpace[] { prog, data });
            Assert.Equal(0x1800ul, device.GetMemorySize("prog"));
            Assert.Equal(0x100ul, device.GetMemorySize("data"));
            // Neither space has an eeprom segment, so ContainsMemory reports false.
            Assert.False(device.ContainsMemory("eeprom"));
        }

        // 033: changed fields match the risky fuses by name, whatever the case; RSTPINCFG only counts on a
        // device with high-voltage UPDI activation.
        [Fact]
        public void FuseCheckerFlagsRiskyFusesByName()
        {
            // Empty property groups leave the device without an HV_IMPLEMENTATION setting, which
            // the test relies on to keep RSTPINCFG out of the result.
            var device = new Device("ATtiny817.xml", new IAddressSpace[0]) { Family = "tinyAVR", PropertyGroups = new List<IPropertyGroup>(), Peripherals = new List<IPeripheral>() };
            var checker = new FuseChecker(device);
            var changed = new[] { "spien", "RSTPINCFG", "BODLEVEL" }.Select(n => new GuiRegisterValueField { ValueName = n });
            // GetFuseIntersection is a private instance method, reached by reflection with the
            // changed fields as its only argument.
            var intersection = typeof(FuseChecker).GetMethod("GetFuseIntersection", BindingFlags.NonPublic | BindingFlags.Instance);
            var flagged = (IEnumerable<FuseChecker.FuseInfo>)intersection.Invoke(checker, new object[] { changed });
            // Only SPIEN is flagged: lower-case spien still matches and comes back upper-case,
            // RSTPINCFG does not count on this device, and BODLEVEL is not among the risky fuses.
            Assert.Equal(new[] { "SPIEN" }, flagged.Select(f => f.Name));
        }

        // 020: the kit's state is read from its JSON answer, and a mode switch sends the command.
        [Fact]
        public void KitModePropertiesReadsTheKitStateAndSwitchesMode()
        {
            // The reply is the JSON state the kit returns; the test expects mbed_mode 2 to read as
            // DGI, and the id fields to give CortexM0P and the kit URI below.
            var kit = new Kit { Reply = "{\"teltarex_id\": 256, \"mbed_id\": 825373492, \"mbed_mode\": 2, \"mbed_mode_persistent\": 1}" };
            // The factory lambda hands KitModeProperties the stub, so every command it sends
            // reaches Kit.GenericStringCommand and gets the same Reply back.
            var props = new KitModeProperties(new ToolSDK("EDBG", new ToolInfo()), () => kit);
            Assert.True(props.Valid);
            Assert.Equal(KitModeProperties.KitMode.DGI, props.Mode);
            Assert.Equal(KitModeProperties.KitFlashArchitecture.CortexM0P, props.FlashArchitecture);
            Assert.Equal("http://mbed.org/device/?code=12340101FFFFFFFFFFFFFFFF", props.MBedKitUri.ToString());
            // Switching to MassStorage with persist set should send mode=1 persist=1; the stub's
            // status has code 0 and severity None, which IsOk accepts.
            Assert.True(props.SwitchMode(KitModeProperties.KitMode.MassStorage, true, out IStatus status));
            Assert.True(status.IsOk());
            // Only the newest entry in Commands is checked, which is the one sent by SwitchMode.
            Assert.Equal("set_mbed_kit_state mode=1 persist=1", kit.Commands.Last());
        }

        [Fact]
        public void CommModePropertiesReadsTheModeAndHasNoProductUriWithoutAWebPage()
        {
            // comm_mode 0 reads as PIC and prod_id becomes ProdId; the test expects no product web
            // page for this id, so ProdUri is null.
            var tool = new Kit { Reply = "{\"comm_mode\": 0, \"mchp_id\": 7, \"prod_id\": 9}" };
            var props = new CommModeProperties(new ToolSDK("PICkit", new ToolInfo()), () => tool);
            Assert.Equal(CommModeProperties.CommMode.PIC, props.ModeComm);
            Assert.Equal(9, props.ProdId);
            Assert.Null(props.ProdUri);
        }

        [Fact]
        public void BasicModuleParsesTextValuesAndDropsDisabledSettings()
        {
            // Values arrive as strings or other objects: EraseRule "2" turns on OnlyDebugSymbols,
            // AddressSpaceOffset "4096" parses to WriteOffset 4096, and the int-valued Other key
            // never shows up in the output.
            var module = new BasicModule(new Dictionary<string, object> { { "EraseRule", "2" }, { "AddressSpaceOffset", "4096" }, { "Other", 1 } });
            Assert.True(module.OnlyDebugSymbols);
            Assert.Equal(4096ul, module.WriteOffset);
            // A WriteOffset of 0 counts as disabled, so ToPropertyDict leaves AddressSpaceOffset
            // out and keeps only EraseRule.
            module.WriteOffset = 0;
            Assert.Equal(new[] { "EraseRule" }, module.ToPropertyDict().Keys);
        }

        // 032: a change is raised to subscribers, and with none it is dropped.
        [Fact]
        public void KitConnectionMonitorRaisesChangesOnlyToSubscribers()
        {
            using (var monitor = new Monitor())
            {
                // This first call happens before any handler is attached, so the change it raises
                // goes nowhere; the test fails here if raising with no subscribers throws.
                monitor.StartListening();
                bool? connected = null;
                monitor.KitConnectionModified += (s, e) => connected = e.Connected;
                // The second call, made after subscribing, should deliver Connected true to the
                // handler.
                monitor.StartListening();
                Assert.True(connected);
            }
        }

        private class Group : IPropertyGroup
        {
            public string Name { get; set; }

            public IEnumerable<IProperty> Properties { get; set; }
        }

        private class Prop : IProperty
        {
            public string Name { get; set; }

            public string Value { get; set; }
        }

        private class Space : IAddressSpace
        {
            public string Id { get; set; }

            public IList<IMemorySegment> MemorySegments { get; set; }
        }

        /// <summary>A kit on the tool link: answers each text command with Reply.</summary>
        private class Kit : IKnownTool, IToolContext
        {
            /// <summary>
            /// The fixed text returned for every command.
            /// </summary>
            public string Reply;
            /// <summary>
            /// Every command received, in the order it arrived.
            /// </summary>
            public readonly List<string> Commands = new List<string>();

            /// <summary>
            /// The kit is its own tool context, so commands sent through ToolContext land on this
            /// object.
            /// </summary>
            public IToolContext ToolContext => this;

            public bool IsOnUsbList => true;

            public string GetName() => "EDBG";

            /// <summary>
            /// Records the command and always reports success with code 0 and severity None.
            /// </summary>
            public string GenericStringCommand(string command, out IStatus status)
            {
                this.Commands.Add(command);
                status = new Status(0, StatusSeverity.None, "ok");
                return this.Reply;
            }
        }

        private class Monitor : KitConnectionMonitor
        {
            public override string Name => "usb";

            /// <summary>
            /// Raises a connected change with a null kit info instead of watching for devices;
            /// StopListening does nothing and no kits are ever listed.
            /// </summary>
            public override void StartListening() => this.OnKitConnectionModified(null, true);

            public override void StopListening()
            {
            }

            public override IEnumerable<IKitInfo> GetAttachedKitInfos() => new IKitInfo[0];
        }
    }
}
