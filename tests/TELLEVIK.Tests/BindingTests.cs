/*
 * Subscribes one handler to PropertyChanged on each of six models, then sets one property on each
 * and checks the property names heard, in the order they were set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using TELLEVIK.Controller;
using TELLEVIK.Models;
using TELLEVIK.Models.FileFormat;
using TELLEVIK.Models.Setting;
using Xunit;

namespace TELLEVIK.Tests
{
    /// <summary>
    /// The models that views bind to. A binding hears a change only through INotifyPropertyChanged.
    /// </summary>
    public class BindingTests
    {
        [Fact]
        public void BoundModelsAnnounceChangesToABinding()
        {
            List<string> heard = new List<string>();
            CCurvePara curve = new CCurvePara();
            CCklFile file = new CCklFile();
            CCklLeftLayer left = new CCklLeftLayer();
            CCklRightLayer right = new CCklRightLayer();
            CProjectController project = new CProjectController();
            CPrintSet print = new CPrintSet();
            // The cast throws InvalidCastException for a model without INotifyPropertyChanged, so
            // such a model fails here, before any assertion.
            foreach (object model in new object[] { curve, file, left, right, project, print })
            {
                ((INotifyPropertyChanged)model).PropertyChanged += (sender, e) => heard.Add(e.PropertyName);
            }

            curve.Depth = "1.50";
            file.Site = "A";
            left.LayerBottomDepth = 5;
            right.Density = 2;
            project.IsLock = true;
            print.LeftMargin = 30;

            // Comparing the whole list means each setter must raise exactly one notification named
            // as its property; an extra raise or a wrong name fails the test.
            Assert.Equal(new[] { "Depth", "Site", "LayerBottomDepth", "Density", "IsLock", "LeftMargin" }, heard);
        }
    }
}
