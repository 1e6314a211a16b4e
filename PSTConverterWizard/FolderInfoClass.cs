namespace PSTConverterWizard
{
    /// <summary>A source folder recorded while the tree is filled: its name and its full path.</summary>
    public class FolderInfoClass
    {
        public string FolderName;
        public string Parent;
    }
}
