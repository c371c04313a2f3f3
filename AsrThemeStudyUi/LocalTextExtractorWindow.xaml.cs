/*
 * Shows a modal progress window that extracts text from the given paths and hands the non-blank
 * texts back to the caller. The static Extract creates the window and waits in ShowDialog. The
 * Loaded handler runs the instance Extract in a task, and its callbacks record each path and text
 * and update the properties the XAML binds to. Cancel sets the shared token source and closes the
 * dialog with false.
 */
using AsrThemeStudy;
using System;
using System.ComponentModel;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VocoProjectResources;

namespace AsrThemeStudyUi
{
  /// <summary>
  /// Interaction logic for LocalTextExtractorWindow.xaml
  /// </summary>
  public partial class LocalTextExtractorWindow : Window, INotifyPropertyChanged
  {
    /// <summary>
    /// Maps each path to its extracted text. The text callback fills it, and the static Extract
    /// reads it after the dialog closes.
    /// </summary>
    public Dictionary<string, string> Texts
    {
      get;
      private set;
    }

    private CancellationTokenSource _cancellationTokenSource;


    private string _currentPath;
    public string CurrentPath
    {
      get
      {
        return _currentPath;
      }
      set
      {
        // PropertyChanged is raised only when the value differs, so assigning the same path again
        // does not refresh the binding.
        if (_currentPath != value)
        {
          _currentPath = value;
          if (PropertyChanged != null)
          {
            PropertyChanged(this, new PropertyChangedEventArgs("CurrentPath"));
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

    private LocalTextExtractorWindow(IEnumerable<string> files)
    {
      _currentPath = string.Empty;
      _currentCount = string.Empty;
      Owner = Application.Current.MainWindow;
      Texts = new Dictionary<string, string>();
      InitializeComponent();
      Loaded += async (sender, args) =>
      {
        Texts.Clear();
        FilesCount = files.Count();
        CurrentProgress = 0;
        // With 10 files this shows "0/10" before the first text arrives.
        CurrentCount = string.Format("{0}/{1}", CurrentProgress, FilesCount);

        _cancellationTokenSource = new CancellationTokenSource();
        var tw = new TaskFactory<bool>();
        var result = await tw.StartNew(() => Extract(files), _cancellationTokenSource.Token);

        // After Cancel the dialog has already closed with false, so DialogResult is not set and
        // Close is not called a second time.
        if (!_cancellationTokenSource.IsCancellationRequested)
        {
          DialogResult = result;
          Close();
        }
      };
    }

    public static bool Extract(out IEnumerable<string> result, IEnumerable<string> files)
    {
      result = Enumerable.Empty<string>();

      // With no files the window is never shown, and the method returns true with an empty result.
      if (files.Any())
      {
        var rw = new LocalTextExtractorWindow(files);
        if (rw.ShowDialog() != true)
        {
          return false;
        }

        // Blank and whitespace-only texts are dropped, and the query runs lazily over the closed
        // window's dictionary.
        result = rw.Texts.Values.Where(t => !string.IsNullOrWhiteSpace(t));
      }

      return true;
    }

    private bool Extract(IEnumerable<string> files)
    {
      return LocalDocumentReader.Instance.ExtractTextFromFiles(files, (path) =>
      {
        CurrentPath = path;
        // Every callback returns false once Cancel has been pressed, which is how the reader is
        // told about the cancellation.
        return !_cancellationTokenSource.IsCancellationRequested;
      }, (path, text) =>
      {
        // Add throws if the same path is reported twice. Progress is the number of texts stored so
        // far, so it reads "3/10" after the third.
        Texts.Add(path, text);
        CurrentProgress = Texts.Count;
        CurrentCount = string.Format("{0}/{1}", CurrentProgress, FilesCount);
        return !_cancellationTokenSource.IsCancellationRequested;
      }, (e) =>
      {
        return !_cancellationTokenSource.IsCancellationRequested;
      });
    }

    private void CancelButton_Click(object sender, EventArgs e)
    {
      // The token source exists only once Loaded has run, so a click before that does nothing.
      if (_cancellationTokenSource != null)
      {
        _cancellationTokenSource.Cancel();
        DialogResult = false;
      }
    }
  }
}
