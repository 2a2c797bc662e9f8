/*
 * Models the parameter section of a DDF as plain data objects. DdfParameter holds firmware-version
 * values, a group tree and one Param carrying the parameter list. It also keeps separate lists for
 * associations, bit parameters, combo items, bit-combo sets and check entries. Every member is
 * created inline, so a new object has no null fields and only empty lists to fill. Each list entry
 * type carries an int index that starts at -1 beside its values.
 */
using System;
using System.Collections.Generic;

namespace EIPBuilder.HardwareConfig
{
    public class DdfParameter
    {
        public MutileValue FWVer = new MutileValue();
        public MutileValue MinCompFWVer = new MutileValue();
        public List<Group> m_Group = new List<Group>();
        /// <summary>
        /// This is a single Param rather than a list; the individual parameters sit in its
        /// ParamList beside shared Endian and ParamType values.
        /// </summary>
        public Param m_Param = new Param();
        public List<AssocPar> m_AssocPar = new List<AssocPar>();
        public List<Param_BitPar> m_BitPar = new List<Param_BitPar>();
        public List<Param_ComboPar> m_ComboPar = new List<Param_ComboPar>();
        public List<Param_BitComboPar> m_BitComboPar = new List<Param_BitComboPar>();
        public List<Param_CheckPar> m_CheckPar = new List<Param_CheckPar>();

    }

    public class Param_CheckPar
    {
        public int index = -1;
        public MutileValue CheckPar_Name0 =new MutileValue();

    }
    /// <summary>
    /// This type nests two levels, since each ComboSet holds its own item list. Param_ComboPar, by
    /// contrast, keeps one flat list of ComboItem.
    /// </summary>
    public class Param_BitComboPar
    {
        public int index = -1;
        public List<ComboSet> ComboSet = new List<ComboSet>();
    }

    public class Param_ComboPar
    {
        public int index = -1;
        public List<ComboItem> Item = new List<ComboItem>();
    }

    public class Param_BitPar
    {
        public int index = -1;
        public List<BitSetItem> Set = new List<BitSetItem>();
    }

    /// <summary>
    /// Each entry pairs source values (SrcParamNo, SrcBitNo, SrcValue1, SrcValue2) with destination
    /// values (DstGroupNo, DstParamNo, DstBitNo, DstValue). Condition, ComboGrpNo and Control are
    /// stored beside them.
    /// </summary>
    public class AssocPar
    {
        public int index = -1;
        public MutileValue SrcParamNo = new MutileValue();
        public MutileValue SrcBitNo = new MutileValue();
        public MutileValue Condition = new MutileValue();
        public MutileValue SrcValue1 = new MutileValue();
        public MutileValue SrcValue2 = new MutileValue();
        public MutileValue DstGroupNo = new MutileValue();
        public MutileValue DstParamNo = new MutileValue();
        public MutileValue DstBitNo = new MutileValue();
        public MutileValue ComboGrpNo = new MutileValue();
        public MutileValue Control = new MutileValue();
        public MutileValue DstValue = new MutileValue();

    }

    public class Param
    {
        public MutileValue Endian = new MutileValue();
        public MutileValue ParamType = new MutileValue();
        public List<ParamItem> ParamList = new List<ParamItem>();
    }

    public class ParamItem
    {
        public int index = -1;
        public MutileValue Name = new MutileValue();
        public MutileValue Type = new MutileValue();
        public MutileValue Size = new MutileValue();
        public MutileValue Field = new MutileValue();
        public MutileValue Max = new MutileValue();
        public MutileValue Min = new MutileValue();
        public MutileValue Default = new MutileValue();
        public MutileValue HlpLink = new MutileValue();
        public MutileValue Address = new MutileValue();
        public MutileValue UnitName = new MutileValue();
        public MutileValue ParamAttr = new MutileValue();
        public MutileValue CmdAttr = new MutileValue();
        public MutileValue FieldAttr = new MutileValue();
        /// <summary>
        /// These are plain strings that start empty, unlike the MutileValue members above, so they
        /// can be read or compared before anything is assigned.
        /// </summary>
        public string UserSettingValue = String.Empty;
        public string UserAddress = String.Empty;
        
    }

    public class ComboSet
    {
        public int index = -1;
        public List<BitComboSetItem> Item = new List<BitComboSetItem>();
    }

    /// <summary>
    /// Same fields as ComboItem but a distinct type, so entries of the two lists cannot be mixed
    /// without conversion.
    /// </summary>
    public class BitComboSetItem
    {
        public int index = -1;
        public MutileValue Name = new MutileValue();
        public MutileValue Index= new MutileValue();
        public MutileValue ItemGrpNo = new MutileValue();
    }
    public class ComboItem
    {
        public int index = -1;
        public MutileValue Name = new MutileValue();
        public MutileValue Index = new MutileValue();
        public MutileValue ItemGrpNo = new MutileValue();
    }
    public class BitSetItem
    {
        public int index = -1;
        public MutileValue Name = new MutileValue();
        public MutileValue LabelName = new MutileValue();
        public MutileValue Size = new MutileValue();
        public MutileValue Field = new MutileValue();
        public MutileValue Max = new MutileValue();
        public MutileValue Min = new MutileValue();
        public MutileValue Default = new MutileValue();
        public MutileValue BitAttr = new MutileValue();
        public MutileValue FieldAttr = new MutileValue();
    }

    /// <summary>
    /// Root of a four-level tree in which each level holds a list of the next. Sub3Group has no
    /// child list, so nesting stops there. Only this root carries AdvParamNo and HidParamNo besides
    /// ParamNo.
    /// </summary>
    public class Group
    {
        public int index = -1;
        public MutileValue Name = new MutileValue();
        public MutileValue GroupAttr = new MutileValue();
        public MutileValue ParamNo = new MutileValue();
        public MutileValue AdvParamNo = new MutileValue();
        public MutileValue HidParamNo = new MutileValue();
        public List<Sub1Group> Sub1Group = new List<Sub1Group>();
    }

    public class Sub1Group
    {
        public int index = -1;
        public MutileValue Name = new MutileValue();
        public MutileValue GroupAttr = new MutileValue();
        public MutileValue ParamNo = new MutileValue();
        public List<Sub2Group> Sub2Group = new List<Sub2Group>();
    }

    public class Sub2Group
    {
        public int index = -1;
        public MutileValue Name = new MutileValue();
        public MutileValue GroupAttr = new MutileValue();
        public MutileValue ParamNo = new MutileValue();
        public List<Sub3Group> Sub3Group = new List<Sub3Group>();

    }

    public class Sub3Group
    {
        public int index = -1;
        public MutileValue Name = new MutileValue();
        public MutileValue GroupAttr = new MutileValue();
        public MutileValue ParamNo = new MutileValue();
    }

}
