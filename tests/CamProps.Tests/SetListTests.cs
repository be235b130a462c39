/*
 * Checks the ordering, naming and change-notification rules of set lists. Moves, sorting and
 * IndexOf run on a VideoDeviceConfigurationAlternatives, either taken from the container for a
 * connected camera or built directly on a placeholder device. The name validator of
 * CreateNewConfigurationCommand is tried on blank, taken and own names.
 * EnhancedObservableCollection must raise one Reset per bulk operation and hold one handler on
 * each item while that item is listed.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Cyteno.CalriRex.ViewModels;
using Cyteno.CamProps.Commands;
using Cyteno.CamProps.Configuration;
using Cyteno.CamProps.Devices;
using Cyteno.CamProps.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CamProps.Tests
{
    public class SetListTests
    {
        [Fact]
        public void MovingAndSortingChangeTheOrderAndKeepTheSelection()
        {
            using var services = StandInCameras.Connect("Move Camera");
            var deviceInfos = services.GetRequiredService<VideoDeviceInfoService>();
            var configurations = services.GetRequiredService<VideoDeviceConfigurationService>();
            deviceInfos.Refresh();
            deviceInfos.SelectByName("Move Camera");
            var sets = configurations.AlternativesForCurrentVideoDevice;
            // Added as Charlie, alpha, Bravo, so alpha starts in the middle, one step from either
            // end.
            sets.AddNewAlternative(StandInCameras.Set("Charlie", 1, 1));
            var alpha = sets.AddNewAlternative(StandInCameras.Set("alpha", 1, 1));
            sets.AddNewAlternative(StandInCameras.Set("Bravo", 1, 1));
            sets.SelectedAlternative = alpha;
            var moveUp = services.GetRequiredService<ConfigurationMoveUpCommand>();
            var moveDown = services.GetRequiredService<ConfigurationMoveDownCommand>();

            // One move up puts alpha first, after which moving up is refused.
            moveUp.Execute(alpha);
            Assert.Equal(new[] { "alpha", "Charlie", "Bravo" }, sets.Select(set => set.ConfigurationName));
            Assert.False(moveUp.CanExecute(alpha));

            // From first place, two moves down make alpha last.
            moveDown.Execute(alpha);
            moveDown.Execute(alpha);
            Assert.Equal(new[] { "Charlie", "Bravo", "alpha" }, sets.Select(set => set.ConfigurationName));
            Assert.False(moveDown.CanExecute(alpha));

            // The sort ignores case: lowercase alpha comes before Bravo and Charlie, whereas an
            // ordinal sort would place it after them. The selection follows alpha to its new
            // place.
            services.GetRequiredService<ConfigurationSortCommand>().Execute();
            Assert.Equal(new[] { "alpha", "Bravo", "Charlie" }, sets.Select(set => set.ConfigurationName));
            Assert.Same(alpha, sets.SelectedAlternative);
        }

        [Fact]
        public void IndexOfStaysRightAfterMoveAndAdd()
        {
            var sets = new VideoDeviceConfigurationAlternatives(VideoDeviceInfo.GetPlaceholder("Rules"), null);
            var first = sets.AddNewAlternative(StandInCameras.Set("First", 1, 1));
            var second = sets.AddNewAlternative(StandInCameras.Set("Second", 1, 1));
            Assert.Equal(new[] { 0, 1 }, new[] { sets.IndexOf(first), sets.IndexOf(second) });

            // Swapping the first two sets and then adding one checks that IndexOf follows the new
            // order: Second moves to 0, First to 1, and Third is appended at 2.
            sets.Move(0, 1);
            var third = sets.AddNewAlternative(StandInCameras.Set("Third", 1, 1));

            Assert.Equal(new[] { 1, 0, 2 }, new[] { sets.IndexOf(first), sets.IndexOf(second), sets.IndexOf(third) });
        }

        [Fact]
        public void NamesOfNewAndRenamedSetsMustBeGivenAndUnusedOnTheCamera()
        {
            var sets = new VideoDeviceConfigurationAlternatives(VideoDeviceInfo.GetPlaceholder("Rules"), null);
            var day = sets.AddNewAlternative(StandInCameras.Set("Day", 1, 1));
            var forNewSet = CreateNewConfigurationCommand.GetNameValidator(sets, null);

            // A blank name fails, and so does a name already used by a set on the same camera.
            Assert.True(forNewSet(" ").CheckFailed);
            Assert.True(forNewSet("Day").CheckFailed);
            Assert.False(forNewSet("Night").CheckFailed);
            // Passing the set being renamed lets it keep its own name, so Day passes when checked
            // for Day itself.
            Assert.False(CreateNewConfigurationCommand.GetNameValidator(sets, day)("Day").CheckFailed);
        }

        [Fact]
        public void BulkActionsRaiseOneResetAndLeaveEachItemOneHandler()
        {
            var a = new CountingItem();
            var b = new CountingItem();
            var c = new CountingItem();
            // Starts with a and b listed, so each already holds one handler before the bulk
            // action.
            var collection = new EnhancedObservableCollection<CountingItem>(new[] { a, b });
            var changes = new List<NotifyCollectionChangedAction>();
            collection.CollectionChanged += (_, e) => changes.Add(e.Action);

            // Inside the bulk action c is added and a removed; afterwards a has no handler while b
            // and c have one each, matching the final list.
            collection.PerformBulkAction(() =>
            {
                collection.Add(c);
                collection.Remove(a);
            });
            Assert.Equal(new[] { 0, 1, 1 }, new[] { a.HandlerCount, b.HandlerCount, c.HandlerCount });

            // ReplaceAllItems and AddRange are bulk as well; with the earlier bulk action they
            // make the three Reset notifications, and a, added back once, ends with exactly one
            // handler.
            collection.ReplaceAllItems(new[] { c, b });
            collection.AddRange(new[] { a });

            Assert.Equal(new[] { NotifyCollectionChangedAction.Reset, NotifyCollectionChangedAction.Reset, NotifyCollectionChangedAction.Reset }, changes);
            Assert.Equal(new[] { 1, 1, 1 }, new[] { a.HandlerCount, b.HandlerCount, c.HandlerCount });
        }

        [Fact]
        public void ChangesInsideListedItemsAreReportedUntilTheListIsCleared()
        {
            var inner = new ObservableCollection<string>();
            var item = new CountingItem();
            // The list holds an inner collection and an item; a change inside the inner collection
            // is reported by the outer list as a Reset.
            var collection = new EnhancedObservableCollection<object> { inner, item };
            var changes = new List<NotifyCollectionChangedAction>();
            collection.CollectionChanged += (_, e) => changes.Add(e.Action);

            inner.Add("listed");
            collection.Clear();
            inner.Add("cleared");

            // One Reset comes from the inner Add and one from Clear. The Add after clearing raises
            // nothing, and the item no longer has a handler.
            Assert.Equal(new[] { NotifyCollectionChangedAction.Reset, NotifyCollectionChangedAction.Reset }, changes);
            Assert.Equal(0, item.HandlerCount);
        }

        private sealed class CountingItem : INotifyPropertyChanged
        {
            /// <summary>
            /// Counts the PropertyChanged subscribers, which shows whether the collection
            /// subscribed to or released the item.
            /// </summary>
            public int HandlerCount => PropertyChanged?.GetInvocationList().Length ?? 0;

            public event PropertyChangedEventHandler PropertyChanged;
        }
    }
}
