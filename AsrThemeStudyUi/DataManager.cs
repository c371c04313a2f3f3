/*
 * Keeps the sidebar's list of categories and the operations that change it: adding files, mail
 * accounts and one user word list, removing documents or categories, and opening files. Files and
 * words are each looked up as the first category of their type, while mail gets one category per
 * distinct account. Removing the last document of a category also removes the category. Setting or
 * removing the word list rewrites the words file under HardcodedSettings.Instance.UserWordsCache,
 * and the constructor reads that file back. Changes to the category list make WPF re-check which
 * commands can run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AsrThemeStudy;
using AsrThemeStudyUi.Components;
using AsrThemeStudyUi.Documents;
using DictationUtils;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace AsrThemeStudyUi
{
    /// <summary>
    /// Предоставляет доступ к данным и источникам данных (файлам, почте и словам, введённым пользователем).
    /// </summary>
    public sealed class DataManager : ObservableObject
    {
        #region Public

        /// <summary>
        /// Загружает сохранённые слова и инициализирует команды.
        /// </summary>
        public DataManager()
        {
            // The collection is assigned before LoadWords because SetWords adds to it. Assigning
            // through the setter also hooks up OnDocumentsChanged.
            Documents = new ObservableCollection<Category>();
            LoadWords();
            InitializeCommands();
        }

        /// <summary>
        /// Возвращает список категорий с документами ("группы документов"). Используется для отображения в боковой панели.
        /// </summary>
        public ObservableCollection<Category> Documents
        {
            get { return _documents; }
            private set
            {
                // Replacing the collection moves the CollectionChanged subscription from the old
                // instance to the new one, so a replaced list stops triggering command re-checks.
                // Assigning the same instance does nothing.
                if (value != _documents)
                {
                    if (_documents != null)
                        _documents.CollectionChanged -= OnDocumentsChanged;

                    _documents = value;
                    RaisePropertyChanged(() => Documents);

                    if (_documents != null)
                        _documents.CollectionChanged += OnDocumentsChanged;
                }
            }
        }

        /// <summary>
        /// Удаляет группу документов.
        /// </summary>
        /// <param name="category">
        /// Удаляемая группа документов.
        /// </param>
        public void Delete(Category category)
        {
            // Null or unknown categories are ignored, so a second call for the same category does
            // nothing.
            if (category == null || !Documents.Contains(category))
                return;

            Documents.Remove(category);

            // Words are saved after the removal, so GetWords finds no category and returns an
            // empty sequence. The words file is therefore overwritten with nothing.
            if (category is WordsCategory)
                SaveWords();
        }

        /// <summary>
        /// Удаляет файл.
        /// </summary>
        /// <param name="document">
        /// Удаляемый документ.
        /// </param>
        public void Delete(Document document)
        {
            if (document == null || document.Parent == null)
                return;

            // The document is removed from its own category's Items rather than looked up in
            // Documents, so this works for any kind of category.
            document.Parent.Items.Remove(document);

            // Удаляем родителя, если больше не содержит документов.
            if (!document.Parent.Items.Any())
                Delete(document.Parent);
        }

        /// <summary>
        /// Отображает окно добавления слов.
        /// </summary>
        public void ShowWordsWindow()
        {
            (new AddWordsWindow()).ShowDialog();
        }

        /// <summary>
        /// Для окрытия файла в ассоциированной с ним программой по умолчанию.
        /// </summary>
        /// <param name="document">Файл.</param>
        public void Open(FileDocument document)
        {
            try
            {
                // For file documents, Header holds the full path, because AddFiles stores
                // FileInfo.FullName. Process.Start then opens it with the program associated with
                // its extension.
                if (File.Exists(document.Header))
                    Process.Start(document.Header);
                else
                    MessageBox.Show("Файл не найден!");
            }
            catch (Exception)
            {
                MessageBox.Show("Возникла ошибка при открытии файла!");
                // The exception is rethrown after the message, so the caller still sees the
                // failure.
                throw;
            }
        }

        /// <summary>
        /// Adds existing files with supported extensions to the single file category, creating the
        /// category first if needed. Returns that category, or null when it ends up with no items.
        /// </summary>
        public FileCategory AddFiles(IEnumerable<string> fileNames)
        {
            var category = Documents.OfType<FileCategory>().FirstOrDefault();

            if (category == null)
            {
                category = new FileCategory();
                Documents.Add(category);
            }

            // Extensions are compared with a leading dot and without regard to case. For a
            // supported extension txt, report.TXT has the extension .TXT, which matches .txt.
            var ext = LocalDocumentReader.Instance.SupportedExtensions;

            // проверка имения и типов файлов
            var files =
                fileNames
                    .Where(path => category.Items.All(d => d.Header != path))
                    .Select(p => new FileInfo(p))
                    .Where(fi => fi.Exists && ext.Any(e => string.Equals("." + e, fi.Extension, StringComparison.CurrentCultureIgnoreCase)));

            // The query is lazy, so each path is checked against Items while this loop runs. A
            // full path that appears twice in fileNames is therefore added only once.
            foreach (var file in files)
                category.Items.Add(new FileDocument(category, file.FullName));

            // The category is dropped only if it has no items at all, which happens when it was
            // just created and no file passed the filters. An existing category keeps its earlier
            // files and is returned even when nothing new was added.
            if (!category.Items.Any())
            {
                Delete(category);
                category = null;
            }

            return category;
        }

        /// <summary>
        /// Добавляет аккаунт почты.
        /// </summary>
        /// <param name="login">Логин аккаунта.</param>
        /// <param name="password">Пароль аккаунта.</param>
        /// <param name="settings">Настройки сервера аккаунта.</param>
        public EmailCategory AddEmail(string login, string password, ImapSettings settings)
        {
            // An account matches on host (ignoring case), port, and exact login and password. The
            // same login with a different password therefore gets a separate category.
            var category =
                Documents.OfType<EmailCategory>().FirstOrDefault(
                    c => string.Equals(c.Config.Item3.Host, settings.Host, StringComparison.CurrentCultureIgnoreCase) && c.Config.Item3.Port == settings.Port
                        && c.Config.Item1 == login && c.Config.Item2 == password);

            if (category == null)
            {
                // Config holds login, password and server settings as Item1, Item2 and Item3.
                // LearningManager passes them to the mail extractor in that order.
                category = new EmailCategory(new Tuple<string, string, ImapSettings>(login, password, settings));
                Documents.Add(category);
            }

            return category;
        }

        /// <summary>
        /// Replaces the whole word list with a single WordsDocument and saves it. An empty sequence
        /// removes the word category instead and returns null.
        /// </summary>
        public WordsCategory SetWords(IEnumerable<string> words)
        {
            var category = Documents.OfType<WordsCategory>().FirstOrDefault();

            if (category == null)
            {
                category = new WordsCategory();
                Documents.Add(category);
            }

            // Turning the input into an array once lets Any and the WordsDocument constructor read
            // the same words without enumerating the source twice.
            var actualWords = words as string[] ?? words.ToArray();
            if (actualWords.Any())
            {
                // Clearing first leaves exactly one document, and GetWords reads only the first
                // one.
                category.Items.Clear();
                category.Items.Add(new WordsDocument(category, actualWords));
                SaveWords();
            }
            else
            {
                // For empty input, a category just created above is removed again here. Delete
                // also rewrites the words file as empty.
                Delete(category);
                category = null;
            }

            return category;
        }
        /// <summary>
        /// Returns a new list copied from the first WordsDocument of the first word category, so
        /// later changes to Words do not affect it. With no category or no document it returns an
        /// empty sequence.
        /// </summary>
        public IEnumerable<string> GetWords()
        {
            // слова добавляются к одному документу
            var category = Documents.OfType<WordsCategory>().FirstOrDefault();
            var document =
                category != null && category.Items.Any()
                    ? category.Items.OfType<WordsDocument>().FirstOrDefault()
                    : null;

            if (document == null)
                return Enumerable.Empty<string>();

            return document.Words.ToList();
        }
        #endregion
        #region Команды.
        /// <summary>
        /// Команда для удаления папки.
        /// </summary>
        public RelayCommand<Category>DeleteCategoryCommand { get; private set; }
        /// <summary>
        /// Команда для удаления документа.
        /// </summary>
        public RelayCommand<Document>DeleteDocumentCommand { get; private set; }        
        /// <summary>
        /// Команда для изменения слов.
        /// </summary>
        public RelayCommand EditWordsCommand { get; private set; }
        /// <summary>
        /// Команда для открытия файла.
        /// </summary>
        public RelayCommand<FileDocument>OpenFileCommand { get; private set; }

        #endregion
        #region Private
        /// <summary>
        /// Each command forwards its argument to the public method with the same purpose. None has
        /// a CanExecute predicate, so each can always execute.
        /// </summary>
        void InitializeCommands()
        {
            DeleteCategoryCommand = new RelayCommand<Category>(Delete);
            DeleteDocumentCommand = new RelayCommand<Document>(Delete);
            EditWordsCommand = new RelayCommand(ShowWordsWindow);
            OpenFileCommand = new RelayCommand<FileDocument>(Open);
        }

        /// <summary>
        /// Runs only when the category list itself changes, not when items change inside a
        /// category. InvalidateRequerySuggested makes WPF ask commands such as
        /// LearningManager.StartCommand, whose predicate reads this list, whether they can run.
        /// </summary>
        static void OnDocumentsChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            CommandManager.InvalidateRequerySuggested();
        }
        /// <summary>
        /// Сохранить в файл слова, введённые пользователем вручную.
        /// </summary>
        void SaveWords()
        {
            if (!Directory.Exists(HardcodedSettings.Instance.UserWordsCache))
                Directory.CreateDirectory(HardcodedSettings.Instance.UserWordsCache);

            // The file has a fixed name in the cache directory and holds one word per line.
            // LoadWords reads the same path.
            var path = HardcodedSettings.Instance.UserWordsCache + "\\words";
            // CreateText truncates an existing file, so the file always holds exactly the current
            // list.
            using (TextWriter tw = File.CreateText(path))
            {
                foreach (var line in GetWords())
                    tw.WriteLine(line);
            }
        }
        /// <summary>
        /// Загрузить из файла слова, введённые пользователем вручную.
        /// </summary>
        void LoadWords()
        {
            // Every line is kept, including empty ones, so a file with only blank lines still
            // produces a word document.
            var strings = new List<string>();
            var path = HardcodedSettings.Instance.UserWordsCache + "\\words";
            if (File.Exists(path))
            {
                using (TextReader tr = File.OpenText(path))
                {
                    string txt;
                    while ((txt = tr.ReadLine()) != null)
                        strings.Add(txt);
                }
            }

            // With no file or an empty file, nothing is created. Otherwise SetWords builds the
            // category and immediately writes the same words back.
            if (strings.Any())
                SetWords(strings);
        }
        #endregion
        #region fields
        private ObservableCollection<Category> _documents;
        #endregion
    }
}
