/*
 * Models the Assembly section of an EDS as plain objects. An Assembly container holds lists of
 * assembly entries (AssemNBase and its Exa, Proxy and Proxied kinds), variants (VariantNBase),
 * bit-string variants and arrays. The numbered constructors reject 0 with ArgumentException and
 * make Number read-only; the parameterless constructors of AssemNBase and AssemExaNBase skip that
 * check and leave Number at 0 for good. Many values appear twice, as an object property that
 * accepts any value and a separately typed …Field companion. Lists are created as List<T> but
 * exposed as IReadOnlyList<T>, so filling them means casting back or assigning a new list through
 * the setter.
 */
using System;
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Structure.EDS
{
    /// <summary>
    /// 組合物件
    /// </summary>
    public class Assembly : CommonObjectClassEntry
    {
        /// <summary>
        /// Starts all four lists empty so they can be enumerated at once. Revision, MaxInst and the
        /// instance counts stay null until set.
        /// </summary>
        public Assembly()
        {
            this.AssemList = new List<AssemNBase>();
            this.VariantList = new List<VariantNBase>();
            this.BitStringVariantList = new List<BitStringVariantN>();
            this.ArrayList = new List<ArrayN>();
        }

        /// <summary>
        /// 修訂
        /// </summary>
        public ushort? Revision { get; set; }

        /// <summary>
        /// 最大實作數
        /// </summary>
        public ushort? MaxInst { get; set; }

        /// <summary>
        /// 靜態實體數量
        /// </summary>
        public ushort? NumberOfStaticInstances { get; set; }

        /// <summary>
        /// 動態實體數量
        /// </summary>
        public ushort? MaxNumberOfDynamicInstances { get; set; }

        /// <summary>
        /// Typed as AssemNBase so that AssemN, AssemExaN and the Proxy and Proxied kinds can share
        /// one list. Code reading it must test the runtime type to reach members a subclass adds.
        /// </summary>
        public IReadOnlyList<AssemNBase> AssemList { get; set; }

        public IReadOnlyList<VariantNBase> VariantList { get; set; }

        public IReadOnlyList<BitStringVariantN> BitStringVariantList { get; set; }

        public IReadOnlyList<ArrayN> ArrayList { get; set; }
    }

    /// <summary>
    /// Exa
    /// </summary>
    public class AssemExaN : AssemExaNBase
    {
        /// <summary>
        /// Only forwards the number, so the zero check and list setup of AssemExaNBase and
        /// AssemNBase apply unchanged.
        /// </summary>
        public AssemExaN(uint number)
            : base(number)
        {
        }
    }

    /// <summary>
    /// AssemExa
    /// </summary>
    public class AssemExaNBase : AssemNBase
    {
        /// <summary>
        /// Declared again here instead of inherited, this Member hides AssemNBase.Member and
        /// differs only in the type of ReferenceField. Inside this class and its subclasses, Member
        /// means this one.
        /// </summary>
        public class Member
        {
            public ushort? Size { get; set; }

            /// <summary>
            /// Reference accepts a value of any type, and ReferenceField is a separately typed
            /// companion; nothing here keeps the two in step.
            /// </summary>
            public object Reference { get; set; }

            public Assembly_AssemExa_MemberReference ReferenceField { get; set; }

            /// <summary>
            /// HaveSpecifyingBit is independent of the nullable SpecifyingBit, and setting one does
            /// not set or clear the other.
            /// </summary>
            public bool HaveSpecifyingBit { get; set; }

            public uint? SpecifyingBit { get; set; }
        }

        /// <summary>
        /// Runs the base constructor first, which rejects 0 and fills the base's own MemberList,
        /// then gives this class's hiding MemberList a separate empty list. An instance therefore
        /// holds two lists, and which one a caller sees depends on whether it is referenced as
        /// AssemNBase or AssemExaNBase.
        /// </summary>
        public AssemExaNBase(uint number)
            : base(number)
        {
            this.MemberList = new List<Member>();
        }

        /// <summary>
        /// Implicitly calls the parameterless base constructor, so Number stays 0 and both member
        /// lists stay null.
        /// </summary>
        public AssemExaNBase()
        {
        }

        /// <summary>
        /// Hides AssemNBase.MemberList because its element type differs, so code written against
        /// AssemNBase will not see entries placed here.
        /// </summary>
        public IReadOnlyList<Member> MemberList { get; set; }
    }

    /// <summary>
    /// Assem
    /// </summary>
    public class AssemN : AssemNBase
    {
        public AssemN(uint number)
            : base(number)
        {
        }
    }

    /// <summary>
    /// Assem
    /// </summary>
    public class AssemNBase
    {
        /// <summary>
        /// Element of MemberList: an optional size, a reference held both as an object and as a
        /// typed ReferenceField, and an optional specifying bit with its own presence flag.
        /// </summary>
        public class Member
        {
            public ushort? Size { get; set; }

            public object Reference { get; set; }

            public Assembly_Assem_MemberReference ReferenceField { get; set; }

            public bool HaveSpecifyingBit { get; set; }

            public uint? SpecifyingBit { get; set; }
        }

        /// <summary>
        /// The only AssemNBase constructor that sets Number, so a subclass must call it to end up
        /// with a nonzero number.
        /// </summary>
        public AssemNBase(uint number)
        {
            // Rejects 0: AssemN(0) throws ArgumentException while AssemN(1) succeeds, so entries
            // built this way have Number of at least 1.
            if (number == 0)
            {
                throw new ArgumentException("Except that 0 is not allowed.");
            }

            this.Number = number;
            this.MemberList = new List<AssemNBase.Member>();
        }

        /// <summary>
        /// Leaves Number at 0 and MemberList null. Number has only a getter, so an object built
        /// this way keeps 0 for its whole life.
        /// </summary>
        public AssemNBase()
        {

        }

        /// <summary>
        /// Assem編號
        /// </summary>
        public uint Number { get; }

        /// <summary>
        /// 名稱
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 位置
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// 大小
        /// </summary>
        public ushort? Size { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public ushort? Descriptor { get; set; }

        public IReadOnlyList<Member> MemberList { get; set; }
    }

    /// <summary>
    /// Bit字串變異
    /// </summary>
    public class BitStringVariantN
    {
        /// <summary>
        /// One bit selection: an optional Value with a set entry and a reset entry, each held as an
        /// object plus a typed …Field companion.
        /// </summary>
        public class BitSelection
        {
            public ushort? Value { get; set; }

            public object SetEntry { get; set; }

            public Assembly_BitStringVariant_BitSelectionEntry SetEntryField { get; set; }

            public object ResetEntry { get; set; }

            public Assembly_BitStringVariant_BitSelectionEntry ResetEntryField { get; set; }
        }

        /// <summary>
        /// Rejects 0 like the other numbered entries and starts BitSelectionList empty.
        /// BitSwitchSelector and its Field companion stay null until set.
        /// </summary>
        public BitStringVariantN(uint number)
        {
            if (number == 0)
            {
                throw new ArgumentException("Except that 0 is not allowed.");
            }

            this.Number = number;
            this.BitSelectionList = new List<BitStringVariantN.BitSelection>();
        }

        /// <summary>
        /// 編號
        /// </summary>
        public uint Number { get; }

        /// <summary>
        /// 名稱
        /// </summary>
        public string Name { get; set; }

        public string HelpString { get; set; }

        public object BitSwitchSelector { get; set; }

        public Assembly_BitStringVariant_BitSwitchSelector BitSwitchSelectorField { get; set; }

        public IReadOnlyList<BitStringVariantN.BitSelection> BitSelectionList { get; set; }
    }

    /// <summary>
    /// ProxiedAssemExaN
    /// </summary>
    public class ProxiedAssemExaN : AssemExaNBase
    {
        /// <summary>
        /// Forwards only the number, so Name, Path, Size and Descriptor stay null.
        /// </summary>
        public ProxiedAssemExaN(uint number)
            : base(number)
        {
        }

        /// <summary>
        /// Copies Name, Path, Size and Descriptor from an existing entry but takes its own number
        /// and starts with empty member lists, so the source's members are not carried over. A null
        /// source throws NullReferenceException, and that happens after the base constructor has
        /// run.
        /// </summary>
        public ProxiedAssemExaN(uint number, AssemNBase assemNBase)
            : base(number)
        {
            this.Name = assemNBase.Name;
            this.Path = assemNBase.Path;
            this.Size = assemNBase.Size;
            this.Descriptor = assemNBase.Descriptor;
        }
    }

    /// <summary>
    /// ProxiedAssemN
    /// </summary>
    public class ProxiedAssemN : AssemNBase
    {
        public ProxiedAssemN(uint number)
            : base(number)
        {

        }

        /// <summary>
        /// Same copy as in ProxiedAssemExaN: the four header values are copied, while the number
        /// and members are not.
        /// </summary>
        public ProxiedAssemN(uint number, AssemNBase assemNBase)
            : base(number)
        {
            this.Name = assemNBase.Name;
            this.Path = assemNBase.Path;
            this.Size = assemNBase.Size;
            this.Descriptor = assemNBase.Descriptor;
        }
    }

    /// <summary>
    /// ProxyAssemExaN
    /// </summary>
    public class ProxyAssemExaN : AssemExaNBase
    {
        public ProxyAssemExaN(uint number)
            : base(number)
        {

        }

        /// <summary>
        /// Same copy as in ProxiedAssemExaN: the four header values are copied, while the number
        /// and members are not.
        /// </summary>
        public ProxyAssemExaN(uint number, AssemNBase assemNBase)
            : base(number)
        {
            this.Name = assemNBase.Name;
            this.Path = assemNBase.Path;
            this.Size = assemNBase.Size;
            this.Descriptor = assemNBase.Descriptor;
        }

        /// <summary>
        /// IsModuleDescriptor and IsModuleMemberList are plain flags that default to false, and
        /// nothing in this type reads them.
        /// </summary>
        public bool IsModuleDescriptor { get; set; }

        public bool IsModuleMemberList { get; set; }
    }

    /// <summary>
    /// ProxyAssemN
    /// </summary>
    public class ProxyAssemN : AssemNBase
    {
        public ProxyAssemN(uint number)
            : base(number)
        {

        }

        /// <summary>
        /// Same copy as in ProxiedAssemExaN: the four header values are copied, while the number
        /// and members are not.
        /// </summary>
        public ProxyAssemN(uint number, AssemNBase assemNBase)
            : base(number)
        {
            this.Name = assemNBase.Name;
            this.Path = assemNBase.Path;
            this.Size = assemNBase.Size;
            this.Descriptor = assemNBase.Descriptor;
        }

        public bool IsModuleDescriptor { get; set; }

        public bool IsModuleMemberList { get; set; }
    }

    /// <summary>
    /// Exa
    /// </summary>
    public class VariantExaN : VariantNBase
    {
        /// <summary>
        /// Only forwards the number to the zero check in VariantNBase. SubsequentSelectionList is
        /// not created and stays null until assigned.
        /// </summary>
        public VariantExaN(uint number) : base(number)
        {

        }

        /// <summary>
        /// The switch selector and both selection entries each come as an object and a typed …Field
        /// companion, and the two are set independently.
        /// </summary>
        public object SwitchSelector { get; set; }

        public Assembly_VariantExa_SwitchSelector SwitchSelectorField { get; set; }

        public object FirstSelectionEntry { get; set; }

        public Assembly_VariantExa_SelectionEntry FirstSelectionEntryField { get; set; }

        public object SecondSelectionEntry { get; set; }

        public Assembly_VariantExa_SelectionEntry SecondSelectionEntryField { get; set; }

        /// <summary>
        /// Element of SubsequentSelectionList: an optional Value with an entry in the same
        /// object-plus-Field form as FirstSelectionEntry.
        /// </summary>
        public class SubsequentSelection
        {
            public ushort? Value { get; set; }

            public object Entry { get; set; }

            public Assembly_VariantExa_SelectionEntry EntryField { get; set; }
        }

        public IReadOnlyList<SubsequentSelection> SubsequentSelectionList { get; set; }
    }

    /// <summary>
    /// Variant whose selection entries are typed as parameters. The first two accept any ParamNBase
    /// (ParamN, ProxiedParamN or ProxyParamN), while subsequent entries take only ParamN.
    /// </summary>
    public class VariantN : VariantNBase
    {
        public VariantN(uint number) : base(number)
        {

        }

        public object SwitchSelector { get; set; }

        public Assembly_Variant_SwitchSelector SwitchSelectorField { get; set; }

        public ParamNBase FirstSelectionEntry { get; set; }

        public ParamNBase SecondSelectionEntry { get; set; }

        public class SubsequentSelection
        {
            public ushort? Value { get; set; }

            public ParamN Entry { get; set; }
        }

        /// <summary>
        /// Not created by the constructor, so it is null until assigned.
        /// </summary>
        public IReadOnlyList<SubsequentSelection> SubsequentSelectionList { get; set; }
    }

    /// <summary>
    /// 變異
    /// </summary>
    public abstract class VariantNBase
    {
        /// <summary>
        /// Shared constructor for both variant kinds: it rejects 0 and fixes Number but creates no
        /// lists.
        /// </summary>
        public VariantNBase(uint number)
        {
            if (number == 0)
            {
                throw new ArgumentException("Except that 0 is not allowed.");
            }

            this.Number = number;
        }

        /// <summary>
        /// 編號
        /// </summary>
        public uint Number { get; }

        public string Name { get; set; }

        /// <summary>
        /// 說明
        /// </summary>
        public string HelpString { get; set; }

        /// <summary>
        /// FirstSelectionValue and SecondSelectionValue are plain ushorts, so they read 0 when
        /// unset, unlike the nullable Value of later selections.
        /// </summary>
        public ushort FirstSelectionValue { get; set; }

        public ushort SecondSelectionValue { get; set; }

        /// <summary>
        /// HaveBitOffset is not linked to BitOffset or BitOffsetNumber. Both numbers read 0 when
        /// unset, so only the flag tells an offset of 0 apart from no offset.
        /// </summary>
        public bool HaveBitOffset { get; set; }

        public uint BitOffset { get; set; }

        public uint BitOffsetNumber { get; set; }
    }
}
