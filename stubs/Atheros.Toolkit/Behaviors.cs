// Stand-in for the maker's drag-drop behaviour (Atheros.Toolkit.Behaviors): an item of a list
// dragged onto another row calls the list's command with the item and the row's index. A drag
// starts only past the system's drag distance, so a click stays a click.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Atheros.Toolkit.Behaviors
{
    public class DragDropParameters
    {
        public object Data { get; set; }

        public int NewIndex { get; set; }
    }

    public static class DragDropBehavior
    {
        const string DraggedItemFormat = "Atheros.Toolkit.Behaviors.DraggedItem";

        /// <summary>
        /// Where the left button went down, in the list's coordinates.
        /// </summary>
        static Point _dragStart;

        public static readonly DependencyProperty DropCommandProperty = DependencyProperty.RegisterAttached(
            "DropCommand", typeof(ICommand), typeof(DragDropBehavior), new PropertyMetadata(null, OnDropCommandChanged));

        public static ICommand GetDropCommand(DependencyObject element)
        {
            return (ICommand)element.GetValue(DropCommandProperty);
        }

        public static void SetDropCommand(DependencyObject element, ICommand value)
        {
            element.SetValue(DropCommandProperty, value);
        }

        static void OnDropCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var list = d as ItemsControl;
            if (list == null || e.OldValue != null)
            {
                return;
            }
            list.AllowDrop = true;
            list.PreviewMouseLeftButtonDown += List_PreviewMouseLeftButtonDown;
            list.PreviewMouseMove += List_PreviewMouseMove;
            list.Drop += List_Drop;
        }

        static void List_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _dragStart = e.GetPosition((IInputElement)sender);
        }

        static void List_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var list = (ItemsControl)sender;
            var container = ItemsControl.ContainerFromElement(list, (DependencyObject)e.OriginalSource) as FrameworkElement;
            Vector moved = e.GetPosition(list) - _dragStart;
            if (e.LeftButton == MouseButtonState.Pressed && container != null && !(e.OriginalSource is TextBox)
                && (Math.Abs(moved.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(moved.Y) > SystemParameters.MinimumVerticalDragDistance))
            {
                DragDrop.DoDragDrop(list, new DataObject(DraggedItemFormat, list.ItemContainerGenerator.ItemFromContainer(container)), DragDropEffects.Move);
            }
        }

        static void List_Drop(object sender, DragEventArgs e)
        {
            var list = (ItemsControl)sender;
            object data = e.Data.GetData(DraggedItemFormat);
            var target = ItemsControl.ContainerFromElement(list, (DependencyObject)e.OriginalSource);
            int newIndex = target == null ? list.Items.Count - 1 : list.ItemContainerGenerator.IndexFromContainer(target);
            var parameters = new DragDropParameters { Data = data, NewIndex = newIndex };
            ICommand command = GetDropCommand(list);
            if (data != null && command.CanExecute(parameters))
            {
                command.Execute(parameters);
            }
        }
    }
}
