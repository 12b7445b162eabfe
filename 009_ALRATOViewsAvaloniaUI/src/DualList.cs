/*
 * A control with two list boxes whose items move between a left list and a right list. Each item
 * gets a creation index from a static counter, and an item is inserted into its target list in
 * ascending index order, so items always return to their original relative order. Moves come from
 * the buttons, from double taps, or from code by caption. Each move reselects a neighbour in the
 * source list, selects the moved item and raises OnItemSelected (to the right) or OnItemUnselected
 * (to the left). EnableButtons recomputes the button states after every change.
 */
namespace ALRATO.Views.AvaloniaUI
{
   using System;
   using System.Collections.ObjectModel;
   using System.Linq;
   using Avalonia;
   using Avalonia.Controls;
   using Avalonia.Input;
   using Avalonia.Interactivity;
   using Avalonia.Markup.Xaml;

   public class DualList : UserControl
   {
      internal class DualListItem
      {
         internal DualListItem(string caption)
         {
            Caption = caption ?? throw new ArgumentNullException(nameof(caption));
            // The counter is static, so it is shared by all DualList instances and is not reset by
            // Clear.
            Index = gIndexCounter++;
         }

         public string Caption
         {
            get;
         }

         internal int Index
         {
            get;
         }

         private static int gIndexCounter = 0;
      }

      public DualList()
      {
         InitializeComponent();
         mLeftItems = new ObservableCollection<DualListItem>();
         mRightItems = new ObservableCollection<DualListItem>();

         mLeftListCaption = this.FindControlEx<TextBlock>("leftListCaption");
         mRightListCaption = this.FindControlEx<TextBlock>("rightListCaption");
         mSelectAll = this.FindControlEx<Button>("selectAll");
         mSelectOne = this.FindControlEx<Button>("selectOne");
         mUnselectOne = this.FindControlEx<Button>("unselectOne");
         mUnselectAll = this.FindControlEx<Button>("unselectAll");
         mLeftList = this.FindControlEx<ListBox>("leftList");
         mLeftList.ItemsSource = mLeftItems;
         mRightList = this.FindControlEx<ListBox>("rightList");
         mRightList.ItemsSource = mRightItems;
         EnableButtons();
      }

      public void AddItemToLeft(string itemCaption)
      {
         mLeftItems.Add(new DualListItem(itemCaption));
         if (mLeftList.SelectedItem == null)
            mLeftList.SelectedItem = mLeftItems[0];
         EnableButtons();
      }

      public void AddItemToRight(string itemCaption)
      {
         mRightItems.Add(new DualListItem(itemCaption));
         if (mRightList.SelectedItem == null)
            mRightList.SelectedItem = mRightItems[0];
         EnableButtons();
      }

      public void Clear()
      {
         mLeftItems.Clear();
         mRightItems.Clear();
         EnableButtons();
      }

      public void MoveToRight(string itemCaption)
      {
         // Takes the first item with that caption; duplicate captions move one per call.
         DualListItem item = mLeftItems.FirstOrDefault(item => item.Caption == itemCaption);
         if (item != null)
            MoveToRight(item);
      }

      private void MoveToRight(DualListItem item)
      {
         MoveItem(item, mLeftItems, mLeftList, mRightItems, mRightList, OnItemSelected);
      }

      public void MoveToLeft(string itemCaption)
      {
         DualListItem item = mRightItems.FirstOrDefault(item => item.Caption == itemCaption);
         if (item != null)
            MoveToLeft(item);
      }

      private void MoveToLeft(DualListItem item)
      {
         MoveItem(item, mRightItems, mRightList, mLeftItems, mLeftList, OnItemUnselected);
      }

      private void MoveItem(DualListItem item,
         ObservableCollection<DualListItem> fromItems, ListBox fromList,
         ObservableCollection<DualListItem> toItems, ListBox toList,
         DualListItemEventHandler itemHandler)
      {
         int index = fromItems.IndexOf(item);
         if (index == -1)
            return;

         fromItems.RemoveAt(index);
         // Selects the item that now sits in the removed item's place, or the last item if the
         // removed one was last. From [A, B, C], removing C (index 2) leaves 2 items, so B is
         // selected.
         if (fromItems.Count > index)
            fromList.SelectedItem = fromItems[index];
         else if (fromItems.Count != 0)
            fromList.SelectedItem = fromItems[fromItems.Count - 1];

         // Items are sorted by index.
         int newIndex = -1;
         // Finds the first target item with a larger creation index. For target indices [1, 4, 7],
         // an item with index 5 goes to position 2.
         for (int i = 0; i < toItems.Count; i++)
         {
            if (toItems[i].Index > item.Index)
            {
               newIndex = i;
               break;
            }
         }
         if (newIndex != -1)
            toItems.Insert(newIndex, item);
         else
            toItems.Add(item);

         // The moved item becomes the selection in the target list, and the handler receives its
         // caption.
         toList.SelectedItem = item;
         itemHandler?.Invoke(item.Caption);
         EnableButtons();
      }

      private void SelectAll_Click(object sender, RoutedEventArgs e)
      {
         // Moves the first item each time until the list is empty, raising OnItemSelected once per
         // item.
         while (mLeftItems.Count != 0)
            MoveToRight(mLeftItems[0]);
      }

      private void SelectOne_Click(object sender, RoutedEventArgs e)
      {
         if (mLeftList.SelectedItem is DualListItem item)
            MoveToRight(item);
      }

      private void UnselectAll_Click(object sender, RoutedEventArgs e)
      {
         while (mRightItems.Count != 0)
            MoveToLeft(mRightItems[0]);
      }

      private void UnselectOne_Click(object sender, RoutedEventArgs e)
      {
         if (mRightList.SelectedItem is DualListItem item)
            MoveToLeft(item);
      }

      private void LeftList_DoubleTapped(object sender, TappedEventArgs e)
      {
         if (mLeftList.SelectedItem != null)
            MoveToRight((DualListItem)mLeftList.SelectedItem);
      }

      private void RightList_DoubleTapped(object sender, TappedEventArgs e)
      {
         if (mRightList.SelectedItem != null)
            MoveToLeft((DualListItem)mRightList.SelectedItem);
      }

      private void EnableButtons()
      {
         mSelectAll.IsEnabled = mLeftItems.Count != 0;
         // The move-one buttons depend on a current selection, not just on the lists having items.
         mSelectOne.IsEnabled = mLeftList.SelectedItem != null;
         mUnselectAll.IsEnabled = mRightItems.Count != 0;
         mUnselectOne.IsEnabled = mRightList.SelectedItem != null;
      }

      public string LeftCaption
      {
         get => mLeftListCaption.Text;
         set => mLeftListCaption.Text = value;
      }

      public string RightCaption
      {
         get => mRightListCaption.Text;
         set => mRightListCaption.Text = value;
      }

      private void InitializeComponent()
      {
         AvaloniaXamlLoader.Load(this);
      }

      /// <summary>
      /// Direct properties whose getter and setter read and write the caption TextBlocks.
      /// </summary>
      public static readonly DirectProperty<DualList, string> LeftCaptionProperty = AvaloniaProperty.RegisterDirect<DualList, string>(
         nameof(LeftCaption), o => o.LeftCaption, (o, v) => o.LeftCaption = v);

      public static readonly DirectProperty<DualList, string> RightCaptionProperty = AvaloniaProperty.RegisterDirect<DualList, string>(
         nameof(RightCaption), o => o.RightCaption, (o, v) => o.RightCaption = v);

      private readonly ObservableCollection<DualListItem> mLeftItems;
      private readonly ObservableCollection<DualListItem> mRightItems;
      private readonly TextBlock mLeftListCaption;
      private readonly TextBlock mRightListCaption;
      private readonly Button mSelectAll;
      private readonly Button mSelectOne;
      private readonly Button mUnselectOne;
      private readonly Button mUnselectAll;
      private readonly ListBox mLeftList;
      private ListBox mRightList;

      public event DualListItemEventHandler OnItemSelected;
      public event DualListItemEventHandler OnItemUnselected;
   }
}
