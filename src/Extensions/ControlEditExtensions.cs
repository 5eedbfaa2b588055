/*
 * Extension methods that edit a WebControl's space-separated CssClass list and its inline display
 * style, plus helpers for reading and setting which list items are selected. Class checks go
 * through one regex that matches the name only as a whole word, bounded by the string's ends or by
 * whitespace. Show and hide act on every style key named display, whatever its case.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using Fentevan.Base;

namespace Fentevan.Web.Extensions {
    public static class ControlEditExtensions {
        
        /// <summary>
        /// Appends with a separating space only when CssClass is non-empty and the class is absent,
        /// so adding "btn" to "big" gives "big btn", and adding it again changes nothing.
        /// </summary>
        public static void AddClass (this WebControl control, string className) {
            if (className.IsNothing()) { return; }
            if (className.Contains(' ')) {
                throw new ArgumentOutOfRangeException("className", "CSS class names cannot contain spaces.");
            }
            if (control.HasClass(className)) { return; }
            if (control.CssClass != "") {
                control.CssClass += ' ';
            }
            control.CssClass += className;
        }

        /// <summary>
        /// A removed class leaves one space only when whitespace stood on both sides of it:
        /// removing "b" from "a b c" gives "a c", and from "a b" gives "a".
        /// </summary>
        private static readonly MatchEvaluator ClassNameMatch = m => m.Groups[1].Length > 0 && m.Groups[2].Length > 0 ? " " : "";

        public static void RemoveClass (this WebControl control, string className) {
            if (className.Contains(' ')) {
                throw new ArgumentOutOfRangeException("className", "CSS class names cannot contain spaces.");
            }
            control.CssClass = Regex.Replace(control.CssClass, GetClassNameRegex(className), ClassNameMatch);
        }
        
        public static bool HasClass (this WebControl control, string className) {
            if (className.Contains(' ')) {
                throw new ArgumentOutOfRangeException("className", "CSS class names cannot contain spaces.");
            }
            return Regex.IsMatch(control.CssClass, GetClassNameRegex(className));
        }
        
        private static string GetClassNameRegex (string className) {
            return @"(^|\s)" + Regex.Escape(className) + @"($|\s)";
        }
        
        public static bool IsClientVisible (this WebControl control) {
            // True when no display key is set, since All over an empty sequence is true.
            return DisplayKeys(control).All(key => {
                var value = control.Style[key];
                if (value.IsNothing()) { return true; }
                value = value.ToLowerInvariant().Trim();
                return value != "none";
            });
        }
        
        public static void ClientShow (this WebControl control) {
            if (IsClientVisible(control)) { return; }
            // ToList copies the keys first, so removing entries does not alter the collection the
            // query is enumerating.
            DisplayKeys(control).ToList().ForEach(k => control.Style.Remove(k));
        }
        
        public static void ClientHide (this WebControl control) {
            if (!IsClientVisible(control)) { return; }
            control.Style[HtmlTextWriterStyle.Display] = "none";
        }
        
        private static IEnumerable<string> DisplayKeys (WebControl control) {
            return from k in control.Style.Keys.Cast<string>()
                   where k.ToLowerInvariant() == "display"
                   select k;
        }
        
        // ListControlExtensions
        
        public static IEnumerable<ListItem> GetItems (this ListControl list) {
            Contract.Requires(list != null);
            return list.Items.Cast<ListItem>();
        }
        
        public static IEnumerable<string> GetSelectedValues (this ListControl list) {
            Contract.Requires(list != null);
            return from l in list.GetItems()
                   where l.Selected
                   select l.Value;
        }
        
        public static void SetSelectedValues (this ListControl list, string[] values) {
            Contract.Requires(list != null);
            Contract.Requires(values != null);
            // Items whose value is not in values are deselected, so an empty array clears the
            // selection.
            list.GetItems().ForEach(l => l.Selected = values.Contains(l.Value));
        }
    }
}
