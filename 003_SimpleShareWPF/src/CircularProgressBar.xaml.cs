using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SimpleShareWPF
{
    /// <summary>
    /// Interaction logic for CircularProgressBar.xaml
    /// </summary>
    public partial class CircularProgressBar : UserControl
    {
        Storyboard myStoryboard;

     
        public CircularProgressBar()
        {

            InitializeComponent();

            myStoryboard = (Storyboard)FindResource("storyboard");

        }

       private void UserControl_Loaded_1(object sender, RoutedEventArgs e)
        {

        }

        private void UserControl_IsVisibleChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            if(this.Visibility== Visibility.Collapsed || this.Visibility == Visibility.Hidden)
            {
                // Remove stops the spin and drops the animated angle, so it restarts from 0.
                myStoryboard.Remove(this);
            }
            else if(this.Visibility == Visibility.Visible)
            {
                // Begin with isControllable true is needed for Remove(this) to stop it later.
                myStoryboard.Begin(this, true);
            }
        }

        private void UserControl_Unloaded_1(object sender, RoutedEventArgs e)
        {
           // Stops the endless animation once the control leaves the tree.
           myStoryboard.Remove(this);
        }
    }
}
