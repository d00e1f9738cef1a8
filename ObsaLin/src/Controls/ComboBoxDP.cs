using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using ClassDefinitions;
using DigPilotLanguage;
using ObsaLin.Colors;

namespace ObsaLin.Controls
{
    /// <summary>
    /// Drop-down list that adds itself to the given parent. Each entry keeps the object it was
    /// added with, at the same index as its text, so the form reads the chosen object back with
    /// ObjectArrayOfItems[SelectedIndex].
    /// </summary>
    public class ComboBoxDP : ComboBox
    {
        private readonly List<object> _objectsOfItems = new List<object>();

        public ComboBoxDP(Control control)
        {
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.BackColor = ColorDP.ZalriViaWhite;
            this.ForeColor = ColorDP.TextBoxDPForeColor;
            control.Controls.Add(this);
        }

        public object[] ObjectArrayOfItems
        {
            get { return _objectsOfItems.ToArray(); }
        }

        /// <summary>
        /// An enum value shows in the current language, a culture by its native name, a user by
        /// username and a site by name; anything else by ToString.
        /// </summary>
        public void AddItem(object variable)
        {
            _objectsOfItems.Add(variable);
            this.Items.Add(GetText(variable));
        }

        public void AddItems(object[] items)
        {
            for (int i = 0; i < items.Length; i++)
            {
                AddItem(items[i]);
            }
        }

        /// <summary>
        /// Selects the first entry that equals the given object; with none, the selection is
        /// left as it is.
        /// </summary>
        public void SetSelectedIndex(object item)
        {
            int index = _objectsOfItems.IndexOf(item);
            if (index >= 0)
            {
                this.SelectedIndex = index;
            }
        }

        private static string GetText(object variable)
        {
            if (variable is Enum)
            {
                return LanguageMethods.GetString((Enum)variable);
            }
            if (variable is CultureInfo)
            {
                return ((CultureInfo)variable).NativeName;
            }
            if (variable is UserClass)
            {
                return ((UserClass)variable).Username;
            }
            if (variable is SiteClass)
            {
                return ((SiteClass)variable).Name;
            }
            return variable.ToString();
        }
    }
}
