// Stand-in for the TEConcept IO-Link IODD library: the whole of one parsed IODD.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TEConcept.IOLink.IODD.Datatypes;
using TEConcept.IOLink.IODD.Models;

namespace TEConcept.IOLink.IODD.Types
{
    /// <summary>
    /// One IODD read in one language: identity, variables with their current values, process data
    /// layouts, events and the user interface menus.
    /// </summary>
    public sealed class IOLinkDeviceDescription_t
    {
        private readonly XElement _userInterface;

        /// <summary>
        /// An empty description, for a device that has none.
        /// </summary>
        public IOLinkDeviceDescription_t()
        {
        }

        internal IOLinkDeviceDescription_t(XElement root, Languages? language)
        {
            XElement profileBody = root.Child("ProfileBody");
            XElement identity = profileBody.Child("DeviceIdentity") ?? throw new FormatException("The file has no DeviceIdentity.");
            XElement function = profileBody.Child("DeviceFunction");
            IODDVersion version = ReadVersion(root);
            XElement texts = root.Child("ExternalTextCollection");
            ExternalTextCollection = texts == null ? new ExternalTextCollection_t() : new ExternalTextCollection_t(texts);
            Context = new IoddContext(ExternalTextCollection, language, function.Child("DatatypeCollection"), StandardDefinitionsParser_t.For(version));
            DeviceIdentity = new DeviceIdentity_t(identity, Context);
            DeviceBasicInfo = new DeviceBasicInfo_t(version, root, DeviceIdentity.DeviceVariantCollection, Context);
            VariableCollection = new VariableCollection_t(function, Context);
            ProcessDataCollection = new ProcessDataCollection_t(function.Child("ProcessDataCollection"), Context);
            EventCollection = new EventCollection_t(function.Child("EventCollection"), Context);
            _userInterface = function.Child("UserInterface");
        }

        /// <summary>
        /// The texts of the file parsed last.
        /// </summary>
        public static ExternalTextCollection_t ExternalTextCollection { get; private set; } = new ExternalTextCollection_t();

        public DeviceBasicInfo_t DeviceBasicInfo { get; }

        public DeviceIdentity_t DeviceIdentity { get; }

        public VariableCollection_t VariableCollection { get; }

        public ProcessDataCollection_t ProcessDataCollection { get; }

        public EventCollection_t EventCollection { get; }

        internal IoddContext Context { get; }

        /// <summary>
        /// The root menus of the role's menu set (identification, parameter, observation,
        /// diagnosis), each with its variables, record items, buttons and sub-menus as children.
        /// </summary>
        public List<AbstractModelBase_t> BuildMenuRole(UserRole userRole)
        {
            string menuSet = userRole == UserRole.OBSERVER ? "ObserverRoleMenuSet" : userRole == UserRole.MAINTENANCE ? "MaintenanceRoleMenuSet" : "SpecialistRoleMenuSet";
            return (_userInterface.Child(menuSet)?.Elements() ?? Enumerable.Empty<XElement>())
                .Select(x => (AbstractModelBase_t)new MenuModel_t(GetMenu(x.Attr("menuId")), this)).ToList();
        }

        /// <summary>
        /// One layout per ProcessData element, with models over its input and output data.
        /// </summary>
        public List<ProcessDataLayoutModel_t> BuildProcessDataLayouts()
        {
            return ProcessDataCollection.Items.Select(x => new ProcessDataLayoutModel_t(x)).ToList();
        }

        public void SetIsduAnswer(ushort index, ushort subindex, IsduResponse isduResponse, byte[] data)
        {
            SetIsduAnswer(index, subindex, isduResponse, data, 0, 0);
        }

        /// <summary>
        /// Stores the data of an OK answer as the value of the variable at the index (subindex 0:
        /// the whole variable, else that record item or array element). An error answer leaves
        /// the value as it was. An index that no variable has throws.
        /// </summary>
        public void SetIsduAnswer(ushort index, ushort subindex, IsduResponse isduResponse, byte[] data, ushort errorCode, ushort additionalCode)
        {
            Variable_t variable = VariableCollection.Variables.FirstOrDefault(x => x.Index == index)
                ?? throw new ArgumentException("The device description has no variable with index " + index + ".");
            if (isduResponse != IsduResponse.OK)
            {
                return;
            }
            Datatype_t datatype = subindex == 0 ? variable.Datatype : variable.Datatype.GetSubindex((byte)subindex);
            datatype.SetRawValue(data, ReceivedValueType.Isdu);
        }

        internal XElement GetMenu(string menuId)
        {
            return _userInterface.Child("MenuCollection").Children("Menu").First(x => x.Attr("id") == menuId);
        }

        private static IODDVersion ReadVersion(XElement root)
        {
            string revision = root.Child("ProfileHeader").Child("ProfileRevision")?.Value.Trim();
            if (revision == "1.1")
            {
                return IODDVersion.VER_1_1;
            }
            if (revision == "1.0.1" || revision == "1.0")
            {
                return IODDVersion.VER_1_0;
            }
            throw new FormatException("IODD version " + revision + " is not supported.");
        }
    }
}
