// Stand-in for the TEConcept IO-Link IODD library: a Menu of the IODD user interface.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TEConcept.IOLink.IODD.Datatypes;
using TEConcept.IOLink.IODD.Types;

namespace TEConcept.IOLink.IODD.Models
{
    /// <summary>
    /// A menu whose children are its variables (or one button each for a variable with buttons),
    /// record items and sub-menus in file order. An entry whose condition does not hold, or
    /// whose standard variable no standard definitions file defines, is left out.
    /// </summary>
    public sealed class MenuModel_t : AbstractModelBase_t
    {
        private readonly XElement _menu;
        private readonly IOLinkDeviceDescription_t _description;

        internal MenuModel_t(XElement menu, IOLinkDeviceDescription_t description)
        {
            _menu = menu;
            _description = description;
        }

        public override string GetName()
        {
            return _description.Context.TextOf(_menu, "Name")?.Value ?? _menu.Attr("id");
        }

        protected override List<AbstractModelBase_t> BuildChilds()
        {
            var childs = new List<AbstractModelBase_t>();
            VariableCollection_t variables = _description.VariableCollection;
            foreach (XElement entry in _menu.Elements())
            {
                XElement condition = entry.Child("Condition");
                Variable_t variable = variables.Find(entry.Attr("variableId"));
                string restriction = entry.Attr("accessRightRestriction");
                Access? access = restriction == null ? (Access?)null : Variable_t.ToAccess(restriction);
                if (condition != null && !variables.Holds(new Condition_t(condition)))
                {
                    continue;
                }
                if (entry.Name.LocalName == "MenuRef")
                {
                    childs.Add(new MenuModel_t(_description.GetMenu(entry.Attr("menuId")), _description));
                }
                else if (entry.Name.LocalName == "VariableRef" && variable != null)
                {
                    List<XElement> buttons = entry.Children("Button").ToList();
                    if (buttons.Any())
                    {
                        childs.AddRange(buttons.Select(x => new ButtonModel_t(variable, x, _description.Context)));
                    }
                    else
                    {
                        childs.Add(new VariableModel_t(variable, access));
                    }
                }
                else if (entry.Name.LocalName == "RecordItemRef" && variable != null)
                {
                    var subindex = (byte)entry.AttrLong("subindex", 0);
                    childs.Add(variable.Datatype is Array_t ? new ArrayItemModel_t(variable, subindex, access) : (AbstractModelBase_t)new RecordItemModel_t(variable, subindex, access));
                }
            }
            return childs;
        }
    }
}
