using System.Collections.Generic;
using Xunit;

namespace BTFileTransfer.Tests
{
    public class ViewModelTests
    {
        [Fact]
        public void LoadDataFillsTheListAndMarksItLoaded()
        {
            MainViewModel model = new MainViewModel();
            Assert.False(model.IsDataLoaded);

            model.LoadData();

            Assert.True(model.IsDataLoaded);
            // The count and the first item's text come from LoadData's sample data; both must
            // change with it.
            Assert.Equal(16, model.Items.Count);
            Assert.Equal("runtime one", model.Items[0].LineOne);
        }

        [Fact]
        public void ItemRaisesPropertyChangedOnlyWhenAValueChanges()
        {
            ItemViewModel item = new ItemViewModel();
            List<string> changed = new List<string>();
            item.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            item.LineOne = "a";
            // Assigning the same value again raises nothing, so each name appears once.
            item.LineOne = "a";
            item.LineTwo = "b";
            item.LineThree = "c";
            item.LineThree = "c";

            Assert.Equal(new[] { "LineOne", "LineTwo", "LineThree" }, changed);
        }
    }
}
