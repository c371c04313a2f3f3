using System.Windows;
using AsrThemeStudyUi.Documents;
using AsrThemeStudyUi.ViewModels;
using VocoProjectResources;

namespace AsrThemeStudyUi
{
    /// <summary>
    /// Главное окно: источники текста для обучения (файлы, почта, слова) и запуск обучения.
    /// </summary>
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = this;
        }

        public static string WindowTitle
        {
            get { return ResourcesForVersions.LearningAppTitle; }
        }

        public AppContext AppContext
        {
            get { return App.AppContext; }
        }

        public DataManager DataManager
        {
            get { return App.DataManager; }
        }

        private void OnDeleteClick(object sender, RoutedEventArgs e)
        {
            var category = DocumentsTree.SelectedItem as Category;
            if (category != null)
            {
                DataManager.DeleteCategoryCommand.Execute(category);
            }
            else
            {
                DataManager.DeleteDocumentCommand.Execute(DocumentsTree.SelectedItem as Document);
            }
        }
    }
}
