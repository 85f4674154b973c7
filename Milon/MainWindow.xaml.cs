/*
 * Provides the WPF window of a Hebrew dictionary lookup aimed at keyboard and screen-reader use.
 * On load it prepares media.fm in a shared application-data folder and loads it on a background
 * worker. Until that load completes, typing shows no matches. After that, each edit of two or more
 * characters lists matches from FindAll. A one-second idle timer translates the match
 * automatically when there is exactly one. Translation, the match list and the input box pass
 * focus among themselves by keyboard, and a thickness of 3 marks the active border. Colour menus
 * persist their choices in user settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using BrileDex;
using MessageBox = System.Windows.MessageBox;

namespace Milon
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Data folder under the machine-wide application-data directory. It holds media.fm, the
		/// temporary file.fm and the updater's downloads.
		/// </summary>
		private string savePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
					"Eldarex Mobile", "Calrofen Dicshenary");
		private bool _shouldSpeek=true;
		private bool _withNikud;
		/// <summary>
		/// Set only after a background load that raised no error. ShowOptions lists nothing until
		/// it is true.
		/// </summary>
		private bool _isBWFinished;
		/// <summary>
		/// Replaced with a fresh instance in Window_Loaded after first-run conversion, before the
		/// worker loads media.fm into it.
		/// </summary>
		private LangDictionary _myLangDic = new LangDictionary();
		private BackgroundWorker _backgroundWorker1 = new BackgroundWorker();
		/// <summary>
		/// Input text as of the previous TextChanged, used to detect the text shrinking from two or
		/// more characters to fewer.
		/// </summary>
		private string _oldValue = "";
		/// <summary>
		/// Restarted on every edit, so it fires only after one second without typing.
		/// </summary>
		private DispatcherTimer _notTypingTimer = new DispatcherTimer();
		/// <summary>
		/// Matches shared by ShowOptions, the idle timer and Translate; Translate empties it after
		/// showing a result.
		/// </summary>
		private List<string> _resultList = new List<string>();
		public MainWindow()
		{
			// The worker is wired before the XAML loads, but the colour setters must run after
			// InitializeComponent because they touch menu items and borders created there.
			InitializeBackgroundWorker();
			InitializeComponent();
			TextToTranslateDisplay.Focus();
			SetBackground(Properties.Settings.Default.BackgroundColor);
			SetForeground(Properties.Settings.Default.ForegroundColor);
			_notTypingTimer.Tick += _notTypingTimer_Elapsed;
			_notTypingTimer.Interval = TimeSpan.FromMilliseconds(1000);
		}

		#region not_typing_events

		/// <summary>
		/// Auto-translates only an unambiguous result. With zero or several matches the user must
		/// pick from the list.
		/// </summary>
		private void _notTypingTimer_Elapsed(object sender, EventArgs e)
		{
			_notTypingTimer.Stop();
			if (_resultList.Count == 1)
			{
				Translate(_resultList[0]);
			}
		}

		#endregion

		/// <summary>
		/// Initialize background worker
		/// </summary>
		private void InitializeBackgroundWorker()
		{
			// The worker is created on the UI thread, so DoWork runs on a pool thread while
			// RunWorkerCompleted comes back on the UI thread.
			this._backgroundWorker1.DoWork +=
				new DoWorkEventHandler(BackgroundWorker_DoWork);
			this._backgroundWorker1.RunWorkerCompleted +=
				new RunWorkerCompletedEventHandler(
				BackgroundWorker1_RunWorkerCompleted);

		}

		/// <summary>
		/// Loads the index from media.fm with the dictionary's own key. Failures are reported here
		/// instead of flowing to RunWorkerCompleted.
		/// </summary>
		private void BackgroundWorker_DoWork(object sender, EventArgs e)
		{
			try
			{
				FileStream loadFile = new FileStream(savePath + "\\media.fm", FileMode.Open, FileAccess.Read);
				_myLangDic.Load(_myLangDic._EncodingKey, loadFile);
				// A second read stream on the same file is kept on the dictionary, separate from
				// the one consumed by Load.
				_myLangDic._MyDicFile = new FileStream(savePath + "\\media.fm", FileMode.Open, FileAccess.Read);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "שגיאה");
			}
		}

		/// <summary>
		/// Background woker ended
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				MessageBox.Show(e.Error.Message);
				return;
			}

			// Enabling input and setting the flag only on success leaves the box disabled after a
			// reported error.
			_isBWFinished = true;
			this.TextToTranslateDisplay.IsEnabled = true;
			// Replays the current text so anything typed before loading finished gets its match
			// list now.
			TextBox_TextChanged(this, null);
			Keyboard.Focus(TextToTranslateDisplay);
		}

		/// <summary>
		/// Builds file.fm from dic.xml through OpenXML; the stream is closed only when OpenXML
		/// returns without throwing.
		/// </summary>
		private void CreateDicFromXML()
		{
			try
			{
				FileStream outputFile = new FileStream(savePath + "\\file.fm", FileMode.Create, FileAccess.Write);
				_myLangDic.OpenXML(savePath + "\\dic.xml", outputFile);
				outputFile.Close();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "שגיאה");
			}
		}

		/// <summary>
		/// Reads file.fm with the "Eldarex Mobile" key, writes it out again as media.fm, then
		/// deletes file.fm. If any step throws, file.fm stays behind.
		/// </summary>
		private void ChangeEncoding()
		{
			try
			{
				FileStream loadFile = new FileStream(savePath + "\\file.fm", FileMode.Open, FileAccess.Read);
				_myLangDic.Load("Eldarex Mobile", loadFile);
				// Save receives its own fresh read stream on file.fm rather than the one already
				// consumed by Load.
				FileStream inputFile = new FileStream(savePath + "\\file.fm", FileMode.Open, FileAccess.Read);
				FileStream outputFile = new FileStream(savePath + "\\media.fm", FileMode.Create, FileAccess.Write);
				_myLangDic.Save("Eldarex Mobile", inputFile, outputFile);
				File.Delete(savePath + "\\file.fm");
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "שגיאה");
			}
		}

		/// <summary>
		/// translate a given string
		/// </summary>
		/// <param name="sToTranslate">The string to translate</param>
		private void Translate(string sToTranslate)
		{
			// Any exception, for example from a missing entry, leaves the display cleared and the
			// list hidden, with nothing shown.
			try
			{
				TranslatedTextDisplay.Text = "";
				listBoxBorder.Visibility = System.Windows.Visibility.Collapsed;
				_notTypingTimer.Stop();
				DataItem di = _myLangDic.FindOne(sToTranslate);
				// The nikud toggle is applied here at display time; text already shown is not
				// redrawn when the toggle changes.
				string translatedWord = _withNikud ? di.Translation : RemoveNikud(di.Translation);
				TranslatedTextDisplay.Text += di.Key + Environment.NewLine +
											  translatedWord + Environment.NewLine +
											  di.PartOfSpeech + Environment.NewLine;

				// Variations are appended after the part of speech; for ["x","y"] the line becomes
				// " x,  y" because every item also gets a leading space.
				for (int i = 0; i < di.Variations.Count; i++)
				{
					if (i != 0)
					{
						TranslatedTextDisplay.Text += ", ";
					}

					TranslatedTextDisplay.Text += " " + di.Variations[i];
				}

				// Copies the full text into the automation name so assistive technology reads the
				// whole result.
				TranslatedTextDisplay.SetValue(AutomationProperties.NameProperty, TranslatedTextDisplay.Text);
				TranslatedTextBorder.Visibility = System.Windows.Visibility.Visible;
				// Thickness 3 marks the translation as the active region, and the other two
				// borders drop to 1.
				TranslatedTextBorder.BorderThickness = new Thickness(3);
				listBoxBorder.BorderThickness = new Thickness(1);
				TranslationRequestBorder.BorderThickness = new Thickness(1);
				TranslatedTextDisplay.Focus();
				// Emptying the matches stops the idle timer path from translating the same word
				// again.
				_resultList.Clear();
			}
			catch (Exception)
			{
			}
		}


		/// <summary>
		/// Clear the textbox and focus on it
		/// </summary>
		private void Clear()
		{
			// Emptying the input raises TextChanged, which hides the list and drops stale matches
			// when the old text had two or more characters.
			TextToTranslateDisplay.Text = "";
			TranslatedTextDisplay.Text = "";
			TranslatedTextBorder.Visibility = System.Windows.Visibility.Collapsed;
			listBox.Items.Clear();
			listBoxBorder.Visibility = System.Windows.Visibility.Collapsed;
		}

		private void ShowOptions()
		{
			// The old translation is hidden before the loaded check, so typing during loading
			// still clears it.
			TranslatedTextBorder.Visibility = System.Windows.Visibility.Collapsed;
			if (!_isBWFinished)
			{
				return;
			}

			// Each call rebuilds the list from scratch; ListBoxItem content is read back as the
			// word to translate.
			_resultList = _myLangDic.FindAll(TextToTranslateDisplay.Text);
			listBox.Items.Clear();
			foreach (var item in _resultList)
			{
				var listBoxItem = new ListBoxItem { Content = item };
				listBox.Items.Add(listBoxItem);
			}

			if (_resultList.Count == 0)
			{
				listBoxBorder.Visibility = System.Windows.Visibility.Collapsed;
				return;
			}
			else
			{
				listBoxBorder.Visibility = System.Windows.Visibility.Visible;
				return;
			}
		}

		/// <summary>
		/// Drops characters in U+05B0 through U+05C4, the Hebrew point range, and keeps every other
		/// character unchanged. For example, U+05E9 is kept and U+05B8 is removed.
		/// </summary>
		private string RemoveNikud(string TextToHandle)
		{
			List<char> LettersToReturn = new List<char>();
			foreach (char c in TextToHandle.ToCharArray())
			{
				//Nikud characters
				if (c < '\u05B0' || c >= '\u05C5') //1477
				{
					LettersToReturn.Add(c);
				}
			}

			return new string(LettersToReturn.ToArray());
		}

		#region text_events
		/// <summary>
		/// Two characters is the threshold for searching: typing "a" lists nothing, and "ab" calls
		/// ShowOptions.
		/// </summary>
		private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (TextToTranslateDisplay.Text.Length > 1)
			{
				ShowOptions();
			}

			// When the text shrinks below two characters, the list is hidden and the matches are
			// dropped, because they are stale and the timer would otherwise translate one of them.
			if (_oldValue.Length > 1 && TextToTranslateDisplay.Text.Length < 2)
			{
				listBoxBorder.Visibility = System.Windows.Visibility.Collapsed;
				_resultList.Clear();
			}
			_oldValue = TextToTranslateDisplay.Text;
			// Stop then Start resets the countdown, so the tick comes one second after the last
			// edit.
			_notTypingTimer.Stop();
			_notTypingTimer.Start();
		}

		private void ClearButton_Click(object sender, RoutedEventArgs e)
		{
			Clear();
		}

		private void ListBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Enter translates the highlighted match. Escape clears everything and returns focus
			// and the thick border to the input box.
			switch (e.Key)
			{
				case Key.Enter:
					if (listBox.SelectedItem != null)
					{
						string word = (listBox.SelectedItem as ListBoxItem).Content.ToString();
						Translate(word);
					}
					break;
				case Key.Escape:
					Clear();
					TranslationRequestBorder.BorderThickness = new Thickness(3);
					listBoxBorder.BorderThickness = new Thickness(1);
					TextToTranslateDisplay.Focus();
					break;
			}

			// Typing a letter or digit while in the list hands focus back to the input box so the
			// user can keep editing.
			if ((e.Key >= Key.A && e.Key <= Key.Z) ||//english letter
				(e.Key >= Key.D0 && e.Key <= Key.D9) ||//numbers
				(e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
				)
			{
				TranslationRequestBorder.BorderThickness = new Thickness(3);
				listBoxBorder.BorderThickness = new Thickness(1);
				TextToTranslateDisplay.Focus();
			}
		}
		private void TextToTranslateDisplay_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				// Down is consumed even when the list is hidden, so it never moves the caret in
				// the input box.
				case Key.Down:
					if (listBoxBorder.Visibility == System.Windows.Visibility.Visible)
					{
						TranslationRequestBorder.BorderThickness = new Thickness(1);
						listBoxBorder.BorderThickness = new Thickness(3);
						listBox.Focus();
					}
					e.Handled = true;
					break;
				case Key.Escape:
					Clear();
					e.Handled = true;
					break;
			}

			return;
		}

		private void TranslatedTextDisplay_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Escape, letters and digits in the translation all start a new lookup: everything is
			// cleared and the input box regains focus.
			if (e.Key == Key.Escape ||
			    (e.Key >= Key.A && e.Key <= Key.Z) || //english letter
			    (e.Key >= Key.D0 && e.Key <= Key.D9) || //numbers
			    (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9))
			{
				Clear();
				TranslationRequestBorder.BorderThickness = new Thickness(3);
				TranslatedTextBorder.BorderThickness = new Thickness(1);
				TextToTranslateDisplay.Focus();
			}
		}

		#endregion

		private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (listBox.SelectedItem != null)
			{
				string word = (listBox.SelectedItem as ListBoxItem).Content.ToString();
				Translate(word);
			}
		}

		private void BtnSpeakMode_Click(object sender, RoutedEventArgs e)
		{
			_shouldSpeek = !_shouldSpeek;
		}

		/// <summary>
		/// Affects the next Translate call only.
		/// </summary>
		private void NikudBtn_Click(object sender, RoutedEventArgs e)
		{
			_withNikud = !_withNikud;
		}

		private void BtnAbout_Click(object sender, RoutedEventArgs e)
		{
			// With a null assembly version, the null-conditional leaves only the label text after
			// the colon.
			MessageBox.Show("מילון לעיוורים ובעלי לקויות ראיה - חברת פילוסופט" + "\n\n" +
				"מספר גרסה: " + Assembly.GetExecutingAssembly().GetName().Version?.ToString(), "אודות");
		}

		#region colors
		/// <summary>
		/// The menu header text is the colour name; picking the current foreground colour is
		/// refused and its check mark undone.
		/// </summary>
		private void Btn_Background_Color(object sender, RoutedEventArgs e)
		{
			MenuItem thisButton = (MenuItem)sender;
			string wantedColor = thisButton.Header.ToString();
			if (wantedColor == Properties.Settings.Default.ForegroundColor)//same foregorund and background color
			{
				MessageBox.Show("אנא בחר צבעי רקע וטקסט שונים", "שגיאה", MessageBoxButton.OK, MessageBoxImage.Error);
				thisButton.IsChecked = false;
				return;
			}
			SetBackground(wantedColor);
			Properties.Settings.Default.BackgroundColor = wantedColor;
			Properties.Settings.Default.Save();
		}

		private void Btn_Foreground_Color(object sender, RoutedEventArgs e)
		{
			MenuItem thisButton = (MenuItem)sender;
			if (thisButton.Header.ToString() == Properties.Settings.Default.BackgroundColor)//same foregorund and background color
			{
				MessageBox.Show("אנא בחר צבעי רקע וטקסט שונים", "שגיאה", MessageBoxButton.OK, MessageBoxImage.Error);
				thisButton.IsChecked = false;
				return;
			}
			SetForeground(thisButton.Header.ToString());
			Properties.Settings.Default.ForegroundColor = thisButton.Header.ToString();
			Properties.Settings.Default.Save();
		}

		private void SetBackground(string wantedColor)
		{

			// All six items are unchecked first, so exactly one stays checked for a known name.
			whiteBackground.IsChecked = blackBackground.IsChecked = yellowBackground.IsChecked =
			redBackground.IsChecked = orangeBackground.IsChecked = blueBackground.IsChecked = false;
			switch (wantedColor)
			{
				case ("לבן"):	
						Background = System.Windows.Media.Brushes.White;
						whiteBackground.IsChecked = true;
						break;
				case ("שחור"):
					Background = System.Windows.Media.Brushes.Black;
					blackBackground.IsChecked = true;
					break;
				case ("צהוב"):
					Background = System.Windows.Media.Brushes.Yellow;
					yellowBackground.IsChecked = true;
					break;
				case ("אדום"):
					Background = System.Windows.Media.Brushes.Red;
					redBackground.IsChecked = true;
					break;
				case ("כתום"):
					Background = System.Windows.Media.Brushes.Orange;
					orangeBackground.IsChecked = true;
					break;
				case ("כחול"):
					Background = System.Windows.Media.Brushes.DarkBlue;
					blueBackground.IsChecked = true;
					break;
				// An unrecognised name, such as an empty setting, leaves the background unchanged
				// and no item checked.
				default:
					break;
			}
		}

		/// <summary>
		/// Same scheme as SetBackground, but each case also swaps the icon images to match the text
		/// colour.
		/// </summary>
		private void SetForeground(string wantedColor)
		{
			whiteForeground.IsChecked = blackForeground.IsChecked = yellowForeground.IsChecked =
			redForeground.IsChecked = orangeForeground.IsChecked = blueForeground.IsChecked = false;
			switch (wantedColor)
			{
				case ("לבן"):
						ChangeTextToWhite();
						whiteForeground.IsChecked = true;
						break;
				case ("שחור"):
					ChangeTextToBlack();
					blackForeground.IsChecked = true;
					break;
				case ("צהוב"):
					ChangeTextToYellow();
					yellowForeground.IsChecked = true;
					break;
				case ("אדום"):
					ChangeTextToRed();
					redForeground.IsChecked = true;
					break;
				case ("כתום"):
					ChangeTextToOrange();
					orangeForeground.IsChecked = true;
					break;
				case ("כחול"):
					ChangeTextToBlue();
					blueForeground.IsChecked = true;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Text colour also drives border colours, so the active-border highlight stays visible
		/// against the background.
		/// </summary>
		private void SetTextColor(System.Windows.Media.Brush brush)
		{
			TranslationRequestBorder.BorderBrush = brush;
			TranslatedTextBorder.BorderBrush = brush;
			TextToTranslateDisplay.Foreground = brush;
			TranslatedTextDisplay.Foreground = brush;
			SettingsLabel.Foreground = brush;
			listBox.Foreground = brush;
			listBoxBorder.BorderBrush = brush;
		}

		/// <summary>
		/// The relative URIs resolve to images inside the application. Each colour has its own icon
		/// pair so the icons stay visible.
		/// </summary>
		private void ChangeTextToWhite()
		{
			SetTextColor(System.Windows.Media.Brushes.White);
			Uri resourceUri = new Uri("Images/delete_button/delete_button_white.png", UriKind.Relative);
			DeleteImage.Source = new BitmapImage(resourceUri);
			resourceUri = new Uri("Images/settings/settings_white.png", UriKind.Relative);
			SettingsImage.Source = new BitmapImage(resourceUri);
			}

		private void ChangeTextToBlack()
		{
			SetTextColor(System.Windows.Media.Brushes.Black);
			Uri resourceUri = new Uri("Images/delete_button/delete_button_black.png", UriKind.Relative);
			DeleteImage.Source = new BitmapImage(resourceUri);
			resourceUri = new Uri("Images/settings/settings_black.png", UriKind.Relative);
			SettingsImage.Source = new BitmapImage(resourceUri);
		}

		private void ChangeTextToYellow()
		{
			SetTextColor(System.Windows.Media.Brushes.Yellow);
			Uri resourceUri = new Uri("Images/delete_button/delete_button_yellow.png", UriKind.Relative);
			DeleteImage.Source = new BitmapImage(resourceUri);
			resourceUri = new Uri("Images/settings/settings_yellow.png", UriKind.Relative);
			SettingsImage.Source = new BitmapImage(resourceUri);
		}

		private void ChangeTextToRed()
		{
			SetTextColor(System.Windows.Media.Brushes.Red);
			Uri resourceUri = new Uri("Images/delete_button/delete_button_red.png", UriKind.Relative);
			DeleteImage.Source = new BitmapImage(resourceUri);
			resourceUri = new Uri("Images/settings/settings_red.png", UriKind.Relative);
			SettingsImage.Source = new BitmapImage(resourceUri);
		}

		private void ChangeTextToOrange()
		{
			SetTextColor(System.Windows.Media.Brushes.Orange);
			Uri resourceUri = new Uri("Images/delete_button/delete_button_orange.png", UriKind.Relative);
			DeleteImage.Source = new BitmapImage(resourceUri);
			resourceUri = new Uri("Images/settings/settings_orange.png", UriKind.Relative);
			SettingsImage.Source = new BitmapImage(resourceUri);
		}

		private void ChangeTextToBlue()
		{
			SetTextColor(System.Windows.Media.Brushes.DarkBlue);
			Uri resourceUri = new Uri("Images/delete_button/delete_button_blue.png", UriKind.Relative);
			DeleteImage.Source = new BitmapImage(resourceUri);
			resourceUri = new Uri("Images/settings/settings_blue.png", UriKind.Relative);
			SettingsImage.Source = new BitmapImage(resourceUri);
		}
		#endregion

		/// <summary>
		/// The first run builds media.fm before the background load starts. After that, the update
		/// check runs on the UI thread.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// The existence check uses "Media.fm" while the other methods use "media.fm"; both
				// refer to one file because Windows file names ignore case.
				if (!File.Exists(savePath + "\\Media.fm"))
				{
					this.TranslatedTextDisplay.Text = "אנא המתן, בפעם הראשונה התוכנה צריכה כמה רגעים להתרגל למחשב שלך...";
					// Pumps pending messages so the wait text is painted before the blocking copy
					// and conversion.
					System.Windows.Forms.Application.DoEvents();
					if (!Directory.Exists(savePath))
						Directory.CreateDirectory(savePath);
					// File.fm ships beside the executable and is copied into the data folder,
					// where ChangeEncoding rewrites it as media.fm.
					File.Copy(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\File.fm",
						savePath + "\\File.fm");
					ChangeEncoding();
					// A fresh instance is used so the background load does not start from the
					// state left by reading file.fm with the "Eldarex Mobile" key.
					_myLangDic = new LangDictionary();
					this.TranslatedTextDisplay.Text = "";
				}

				// Starts loading media.fm. The input box is enabled only when it completes.
				_backgroundWorker1.RunWorkerAsync();

				#region Update
				var milonSetUpFileName = "milonsetup.msi";

				var current_version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

				string versiontext = "LatestMilonVersion";
				var updater = new EldarexUpdate(milonSetUpFileName, current_version, savePath, versiontext);

				// Null and false both fall to the else branch, which removes any previously
				// downloaded installer.
				bool? bVersion = updater.CheckVersionOnRemote();

				if (bVersion.HasValue && bVersion.Value == true) //has version on server
				{
					if (updater.HasAPandingVersion()) //downloaded version pending
					{
						// Choosing Yes runs the downloaded installer and shuts the application
						// down. Choosing No returns and skips the rest of the update logic.
						if (MessageBox.Show("גרסה חדשה הורדה ומוכנה להתקנה , האם להתחיל בהתקנה ?", "עדכון",
								MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
						{
							updater.RunDownloadedMSI();
							Application.Current.Shutdown(); //close app
						}
						else
						{
							return;
						}
					}
					else
					{
						// With no pending download, the latest version is fetched now and offered
						// on a later launch.
						updater.DownloadLatestVersion();
					}

				}
				#endregion update
				else //no version found on server
				{
					if (updater.HasAPandingVersion())
					{
						updater.DeleteDownloadedMSI();
					}
				}
			}
			catch (Exception)
			{
				// Rethrowing lets any failure in this handler propagate out of the Loaded event.
				throw;
			}
		}

		/// <summary>
		/// Every key is marked handled except Tab, Alt and Ctrl, so the translation cannot be
		/// edited by typing but still allows focus movement and shortcuts.
		/// </summary>
		private void TranslatedTextDisplay_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Tab ||
			    e.Key == Key.LeftAlt ||
			    e.Key == Key.RightAlt ||
			    e.Key == Key.LeftCtrl ||
			    e.Key == Key.RightCtrl)
			{
				e.Handled = false;
				return;
			}

			e.Handled = true;
		}
	}
}
