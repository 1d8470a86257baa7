using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Xunit;
using Xunit.Abstractions;

namespace Teltarex.Tests
{
    public class AsfActionsTests
    {
        private readonly ITestOutputHelper _out;
        public AsfActionsTests(ITestOutputHelper o) { _out = o; }

        [Fact]
        public void Dump()
        {
            var store = new McuModuleStore("ATmega328P", "AVRGCC", AsfDataTests.Distribution.McuStore, false);
            foreach (var id in new[] { "common.utils", "common.drivers.gpio#megaavr", "common.services.delay#cycle" })
            foreach (var type in new[] { ModuleSelectionActionType.Add, ModuleSelectionActionType.Remove })
            {
                var g = new ModuleSelectionActionGroupInfo(store.GetModule(id), type, null);
                g.LoadActions(false, new List<string>());
                foreach (var a in g.Actions)
                    _out.WriteLine(id + " " + type + " " + a.GetType().Name + " " + string.Join(";", a.GetType().GetProperties().Where(p => p.PropertyType == typeof(string) || p.PropertyType == typeof(bool)).Select(p => p.Name + "=" + p.GetValue(a))));
            }
        }
    }
}
