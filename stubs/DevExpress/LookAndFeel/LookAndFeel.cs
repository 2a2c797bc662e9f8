// Stand-in for DevExpress.LookAndFeel, DevExpress.Skins and DevExpress.UserSkins (DevExpress WinForms),
// written from how the parts call them. Skins can't be had, so the stand-in keeps the skin names that
// the code sets, registers and reads; the controls keep the standard Windows Forms look.
using System;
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
            set
            {
                if (skinName == value)
                    return;
                skinName = value;
                StyleChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool UseDefaultLookAndFeel { get; set; } = true;
        public bool UseWindowsXPTheme { get; set; }

        public event EventHandler StyleChanged;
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
            foreach (var name in new[] { "DevExpress Style", "Office 2010 Blue", "Office 2010 Black", "Office 2010 Silver" })
                Skins.Add(name);
        }

        public SkinContainerCollection Skins { get; } = new SkinContainerCollection();

        public static bool AllowFormSkins { get; private set; }

        public static void EnableFormSkins()
        {
            AllowFormSkins = true;
        }
    }
}

namespace DevExpress.UserSkins
{
    public class BonusSkins
    {
        public static void Register()
        {
            foreach (var name in new[] { "Blue", "Caramel", "Coffee", "Lilian", "Money Twins", "Seven", "Springtime" })
                DevExpress.Skins.SkinManager.Default.Skins.Add(name);
        }
    }
}
