/*
 * Shows a modal progress window that reads message texts from the given mailboxes using the login,
 * password and settings passed in, and returns every non-blank text as one flat sequence. The
 * static Extract creates the window and waits in ShowDialog, while the Loaded handler runs the
 * instance Extract in a task. Its first callback starts each mailbox by resetting the counters to
 * that mailbox's message count. The second callback files each text under its mailbox and updates
 * progress. Cancel shares the token source with all callbacks and closes the dialog with false.
 */
using AsrThemeStudy;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Threading;
using System.Threading.Tasks;
using VocoProjectResources;

namespace AsrThemeStudyUi
{
  /// <summary>
  /// Interaction logic for MailTextExtractorWindow.xaml
  /// </summary>
  public partial class MailTextExtractorWindow : Window, INotifyPropertyChanged
  {
    /// <summary>
    /// Groups extracted texts by mailbox name, so progress can be counted per mailbox.
    /// </summary>
    public Dictionary<string, List<string>> Texts
    {
      get;
      private set;
    }

    private CancellationTokenSource _cancellationTokenSource;


    private string _currentEmail;
    public string CurrentEmail
    {
      get
      {
        return _currentEmail;
      }
      set
      {
        if (_currentEmail != value)
        {
          _currentEmail = value;
          if (PropertyChanged != null)
          {
            PropertyChanged(this, new PropertyChangedEventArgs("CurrentEmail"));
          }
        }
      }
    }

    private string _currentFolder;
    public string CurrentFolder
    {
      get
      {
        return _currentFolder;
      }
      set
      {
        if (_currentFolder != value)
        {
          _currentFolder = value;
          if (PropertyChanged != null)
          {
            PropertyChanged(this, new PropertyChangedEventArgs("CurrentFolder"));
          }
        }
      }
    }

    private string _currentCount;
    public string CurrentCount
    {
      get
      {
        return _currentCount;
      }
      set
      {
        if (_currentCount != value)
        {
          _currentCount = value;
          if (PropertyChanged != null)
          {
            PropertyChanged(this, new PropertyChangedEventArgs("CurrentCount"));
          }
        }
      }
    }

    private int _currentProgress;
    public int CurrentProgress
    {
      get
      {
        return _currentProgress;
      }
      set
      {
        if (_currentProgress != value)
        {
          _currentProgress = value;
          if (PropertyChanged != null)
          {
            PropertyChanged(this, new PropertyChangedEventArgs("CurrentProgress"));
          }
        }
      }
    }

    private int _filesCount;
    public int FilesCount
    {
      get
      {
        return _filesCount;
      }
      set
      {
        if (_filesCount != value)
        {
          _filesCount = value;
          if (PropertyChanged != null)
          {
            PropertyChanged(this, new PropertyChangedEventArgs("FilesCount"));
          }
        }
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private MailTextExtractorWindow(string login, string password, ImapSettings imapSettings, IEnumerable<string> mailboxes)
    {
      _currentEmail = string.Empty;
      _currentFolder = string.Empty;
      _currentCount = string.Empty;
      Owner = Application.Current.MainWindow;
      Texts = new Dictionary<string, List<string>>();
      InitializeComponent();
      Loaded += async (sender, args) =>
      {
        Texts.Clear();
        // The total is unknown until the first mailbox is opened, so the counter starts as "0/0".
        FilesCount = 0;
        CurrentProgress = 0;
        CurrentCount = string.Format("{0}/{1}", CurrentProgress, FilesCount);

        _cancellationTokenSource = new CancellationTokenSource();
        var tw = new TaskFactory<bool>();
        var result = await tw.StartNew(() => Extract(login, password, imapSettings, mailboxes), _cancellationTokenSource.Token);

        // When Cancel was pressed, the dialog has already closed with false, so the result is not
        // assigned.
        if (!_cancellationTokenSource.IsCancellationRequested)
        {
          DialogResult = result;
          Close();
        }
      };
    }


    public static bool Extract(out IEnumerable<string> result, string login, string password, ImapSettings imapSettings, IEnumerable<string> mailboxes)
    {
      result = Enumerable.Empty<string>();

      // Unlike the local-file window, this dialog opens even when the mailbox list is empty.
      var rw = new MailTextExtractorWindow(login, password, imapSettings, mailboxes);
      if (rw.ShowDialog() != true)
      {
        return false;
      }

      // Flattens every mailbox's list into one sequence and drops blank or whitespace-only texts.
      result = rw.Texts.Values.SelectMany(textList => textList.Select(text => text)).Where(t => !string.IsNullOrWhiteSpace(t));

      return true;
    }

    private bool Extract(string login, string password, ImapSettings imapSettings, IEnumerable<string> mailboxes)
    {
        return ImapMailReader.Instance.ExtractTextFromMail(login, password, imapSettings, mailboxes,
          (string mailbox, int msgNumber) => {
            CurrentFolder = mailbox;
            // msgNumber becomes the total shown for this mailbox and progress restarts at zero, so
            // a mailbox of 25 messages shows "0/25".
            FilesCount = msgNumber;
            CurrentProgress = 0;
            CurrentCount = string.Format("{0}/{1}", CurrentProgress, FilesCount);
            return !_cancellationTokenSource.IsCancellationRequested;
            },
          (number, text, mailbox) => {
            List<string> textList;
            // The first text from a mailbox creates its list, and later texts from that mailbox
            // append to it.
            if (!Texts.TryGetValue(mailbox, out textList))
            {
              textList = new List<string>();
              Texts.Add(mailbox, textList);
            }
            textList.Add(text);
            // Progress counts texts within the current mailbox only, so after the fourth of 25 it
            // reads "4/25".
            CurrentProgress = textList.Count;
            CurrentCount = string.Format("{0}/{1}", CurrentProgress, FilesCount);
            return !_cancellationTokenSource.IsCancellationRequested;
          }, (e) => {
            // Like the other callbacks, the error callback answers false only after Cancel has
            // been pressed.
            return !_cancellationTokenSource.IsCancellationRequested;
          });
    }

    private void CancelButton_Click(object sender, EventArgs e)
    {
      // The token source exists only after Loaded has run, so an early click does nothing.
      if (_cancellationTokenSource != null)
      {
        _cancellationTokenSource.Cancel();
        DialogResult = false;
      }
    }
  }
}
