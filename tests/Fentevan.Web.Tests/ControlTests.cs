/*
 * Checks control helpers without a hosted site: VersionLabel rendering, data binding through
 * TypedRepeaterItem, CSS class editing, client visibility through the display style, and
 * multi-select list values.
 */
using System;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using Fentevan.Web.DataControls;
using Fentevan.Web.Extensions;
using Fentevan.Web.UI;
using Xunit;

namespace Fentevan.Web.Tests
{
    public class ControlTests
    {
        /// <summary>
        /// Renders a control straight into a string with no page, so each control here must render
        /// on its own.
        /// </summary>
        private static string Render(Control control)
        {
            var text = new StringWriter();
            control.RenderControl(new HtmlTextWriter(text));
            return text.ToString();
        }

        [Fact]
        public void VersionLabelRendersTheLibraryVersionInsideASpan()
        {
            // The label renders the library version in a span, and FormatCount 2 keeps only its
            // first two parts, 4.10.
            Assert.Equal("<span>4.10.18.0</span>", Render(new VersionLabel()));
            Assert.Equal("<span>4.10</span>", Render(new VersionLabel { FormatCount = 2 }));
        }

        public class Order
        {
            public string Name { get; set; }
        }

        private class OrderItem : TypedRepeaterItem<Order> { }

        [Fact]
        public void TypedRepeaterItemGivesItsDataItemToDataBinding()
        {
            var item = new OrderItem { DataItem = new Order { Name = "Box" } };
            var path = new Label();
            var eval = new Label();
            // Both lookups must reach Box: one evaluates DataItem.Name on the naming container,
            // and the other asks DataBinder.GetDataItem for the container's item and reads Name.
            path.DataBinding += (sender, args) => path.Text = (string)DataBinder.Eval(path.NamingContainer, "DataItem.Name");
            eval.DataBinding += (sender, args) => eval.Text = (string)DataBinder.Eval(DataBinder.GetDataItem(eval.NamingContainer), "Name");
            item.Controls.Add(path);
            item.Controls.Add(eval);

            item.DataBind();

            Assert.Equal("Box", path.Text);
            Assert.Equal("Box", eval.Text);
        }

        [Fact]
        public void AddClassSkipsEmptyAndPresentNamesAndRejectsSpaces()
        {
            var control = new Panel();

            // Empty names and names already present leave CssClass unchanged, so four calls give
            // "a b"; a name containing a space is rejected.
            control.AddClass("a");
            control.AddClass("");
            control.AddClass("a");
            control.AddClass("b");

            Assert.Equal("a b", control.CssClass);
            Assert.Throws<ArgumentOutOfRangeException>(() => control.AddClass("c d"));
        }

        [Fact]
        public void RemoveClassLeavesOneSpaceBetweenTheOthers()
        {
            var control = new Panel { CssClass = "a b c" };

            // Removing a middle or first name leaves no double or leading space: "a b c" becomes
            // "a c", then "c".
            control.RemoveClass("b");
            Assert.Equal("a c", control.CssClass);
            control.RemoveClass("a");
            Assert.Equal("c", control.CssClass);
        }

        [Fact]
        public void HasClassMatchesWholeNamesOnly()
        {
            var control = new Panel { CssClass = "btn-primary large" };

            // btn is only a prefix of btn-primary, so it must not count as a class.
            Assert.False(control.HasClass("btn"));
            Assert.True(control.HasClass("btn-primary"));
            Assert.True(control.HasClass("large"));
        }

        [Fact]
        public void ClientVisibilityIsHiddenOnlyByADisplayOfNoneInAnyCasing()
        {
            var control = new Panel();
            control.Style["Display"] = "block";
            Assert.True(control.IsClientVisible());

            // The key and value differ from "none" in casing and padding, yet they still hide the
            // control.
            control.Style["DISPLAY"] = " None ";
            Assert.False(control.IsClientVisible());

            // Showing removes the display entry altogether, and hiding writes a lowercase none.
            control.ClientShow();
            Assert.True(control.IsClientVisible());
            Assert.Null(control.Style["display"]);

            control.ClientHide();
            Assert.False(control.IsClientVisible());
            Assert.Equal("none", control.Style["display"]);
        }

        [Fact]
        public void SetSelectedValuesSelectsExactlyTheGivenValues()
        {
            var list = new ListBox { SelectionMode = ListSelectionMode.Multiple };
            list.Items.Add("a");
            list.Items.Add("b");
            list.Items.Add("c");

            // Each call replaces the whole selection, so only b is left after the second call and
            // nothing after the empty array.
            list.SetSelectedValues(new[] { "a", "c" });
            Assert.Equal(new[] { "a", "c" }, list.GetSelectedValues());

            list.SetSelectedValues(new[] { "b" });
            Assert.Equal(new[] { "b" }, list.GetSelectedValues());

            list.SetSelectedValues(new string[0]);
            Assert.Empty(list.GetSelectedValues());
        }
    }
}
