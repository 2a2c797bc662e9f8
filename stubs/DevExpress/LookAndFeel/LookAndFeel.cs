// Stand-in for DevExpress.LookAndFeel, DevExpress.Skins and DevExpress.UserSkins (DevExpress WinForms),
// written from how the parts call them. Skins can't be had, so the stand-in lists only the skin names
// that the parts themselves set, and keeps the one chosen; the controls keep the standard Windows Forms look.
using System.Collections.Generic;

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        private string skinName = "DevExpress Style";

        public static UserLookAndFeel Default { get; } = new UserLookAndFeel();

        public string SkinName
        {
            get { return skinName; }
            set { skinName = value; }
        }

        public bool UseDefaultLookAndFeel { get; set; } = true;
        public bool UseWindowsXPTheme { get; set; }
    }
}

namespace DevExpress.Skins
{
    public class SkinContainer
    {
        public SkinContainer(string skinName)
        {
            SkinName = skinName;
        }

        public string SkinName { get; }
    }

    public class SkinContainerCollection
    {
        private readonly List<SkinContainer> skins = new List<SkinContainer>();

        public int Count => skins.Count;

        public SkinContainer this[int index] => skins[index];

        internal void Add(string skinName)
        {
            if (!skins.Exists(s => s.SkinName == skinName))
                skins.Add(new SkinContainer(skinName));
        }
    }

    public class SkinManager
    {
        public static SkinManager Default { get; } = new SkinManager();

        private SkinManager()
        {
            foreach (var name in new[] { "DevExpress Style", "Office 2010 Blue" })
                Skins.Add(name);
        }

        public SkinContainerCollection Skins { get; } = new SkinContainerCollection();

        /// <summary>Form skins can't be had: nothing to enable.</summary>
        public static void EnableFormSkins()
        {
        }
    }
}

namespace DevExpress.UserSkins
{
    public class BonusSkins
    {
        /// <summary>The bonus skins can't be had: none is registered.</summary>
        public static void Register()
        {
        }
    }
}
