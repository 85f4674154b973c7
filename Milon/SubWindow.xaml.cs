/*
 * Gates access to MainWindow. On construction it makes sure a key file exists under the user's
 * application data folder and asks Authentication whether that file already holds a valid answer;
 * if so, it opens MainWindow and closes itself. Otherwise it shows a message containing
 * Authentication.Question(2). The button then checks the typed product code, opening MainWindow on
 * success and showing an error otherwise.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BrileDex;

namespace Milon
{
    /// <summary>
    /// Interaction logic for SubWindow.xaml
    /// </summary>
    public partial class SubWindow : Window
    {
        string dir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Eldarex Mobile\\Milon";
        string fileName = "key.txt";
        public SubWindow()
        {
            InitializeComponent();      

            if (!System.IO.Directory.Exists(dir))
                System.IO.Directory.CreateDirectory(dir);

            // Dispose releases the handle from File.Create at once, so the empty file is not held
            // open when Authentication uses it.
            if (!System.IO.File.Exists(dir + "\\" + fileName))
                System.IO.File.Create(dir + "\\" + fileName).Dispose();


            if (Authentication.IsAuthenticated(2, dir + "\\" + fileName))
            {
                MainWindow mainWindow = new MainWindow();
                mainWindow.Show();
                this.Close();
            }
            textBlock.Text = "יש ליצור קשר עם חברת פילוסופט ולמסור את הקוד " + Authentication.Question(2) + ". לאחר מכן, יש להזין בחלון שנמצא מטה את קוד המוצר שיתקבל מהחברה, ולבחור באפשרות התחברות  ";
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (Authentication.IsAnswerOK(textBox.Text, 2, dir + "\\" + fileName))
            {
                MainWindow mainWindow = new MainWindow();
                mainWindow.Show();
                this.Close();
            }
            else
                MessageBox.Show("קוד המוצר אינו תקין. אנא פנה לחברת פילוסופט לקבלת קוד מוצר, או נסה שנית", "שגיאה");
        }
    }
}
