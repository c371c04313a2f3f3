/*
 * Dialog for editing the word list kept by App.DataManager. The constructor fills Text with the
 * stored words joined by commas. SaveCommand runs Save, which splits Text with ParseText and
 * stores the result. When that result is empty, Save also deletes the first WordsCategory
 * document, then closes with DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using AsrThemeStudyUi.Documents;
using AsrThemeStudyUi.ViewModels;
using AppContext = AsrThemeStudyUi.ViewModels.AppContext;
using GalaSoft.MvvmLight.CommandWpf;

namespace AsrThemeStudyUi.Components
{
	public partial class AddWordsWindow : Window
	{
		public static readonly DependencyProperty TextProperty = DependencyProperty.Register ("Text", typeof(string),
			typeof(AddWordsWindow), new PropertyMetadata (null));

		private static readonly DependencyPropertyKey SaveCommandPropertyKey =
			DependencyProperty.RegisterReadOnly("SaveCommand", typeof(System.Windows.Input.ICommand),
			typeof(AddWordsWindow), new FrameworkPropertyMetadata((PropertyChangedCallback) null));

		public static readonly DependencyProperty SaveCommandProperty = SaveCommandPropertyKey.DependencyProperty;

		public AddWordsWindow ()
		{
			this.Owner = Application.Current.MainWindow;

			// SaveCommand is read-only, so it can only be set through this private key.
			this.SetValue (SaveCommandPropertyKey, new RelayCommand (this.Save));

			this.InitializeComponent ();

			this.Text = string.Join (", ", App.DataManager.GetWords());
		}

		public string Text
		{
			get
			{
				return (string)this.GetValue(TextProperty);
			}

			set
			{
				this.SetValue(TextProperty, value);
			}
		}

		public System.Windows.Input.ICommand SaveCommand
		{
			get
			{
				return (System.Windows.Input.ICommand)this.GetValue(SaveCommandProperty);
			}
		}

		public AppContext AppContext
		{
			get
			{
				return App.AppContext;
			}
		}

		private void Save()
		{
			string[] words = ParseText();
			App.DataManager.SetWords(words);

			if (!words.Any())
			{
				var node = App.DataManager.Documents.OfType<WordsCategory>().FirstOrDefault();
				if (node != null)
				{
					App.DataManager.Delete(node);
				}
			}

			this.DialogResult = true;
			this.Close ();
		}

		/// <summary>
		/// Splits Text into runs of letters and hyphens, and any other character, digits included,
		/// ends a word. A run that reaches five hyphens is dropped, and its remaining characters
		/// are ignored up to the next separator. So "cat, a-b-c-d-e-f dog" yields cat and dog,
		/// because the fifth hyphen after e removes the run and f is skipped.
		/// </summary>
		private string[] ParseText()
		{
			var word = new List<string> { string.Empty };

			var length = 0;
			var isNormal = false;

			foreach (var c in this.Text)
			{
				if (char.IsLetter(c))
				{
					if (!isNormal)
					{
						word[word.Count - 1] += c;
					}
				}
				else if (c == '-')
				{
					if (!isNormal)
					{
						word[word.Count - 1] += c;
						length++;
					}

					if (length == 5)
					{
						isNormal = true;
						word.RemoveAt(word.Count - 1);
						// Removing the run can empty the list; an empty entry is restored so the
						// next letter has a slot to append to.
						if (!word.Any())
						{
							word.Add(string.Empty);
						}
					}
				}
				else
				{
					if (!string.IsNullOrEmpty(word.LastOrDefault()))
					{
						word.Add(string.Empty);
					}

					length = 0;
					isNormal = false;
				}
			}

			return word.Where(w => !string.IsNullOrEmpty(w)).ToArray();
		}
	}
}
