/*
 * Loads an API description from a local file or from a URL and turns it into a RestApiSet through
 * OpenApiReader. The radio handler shows one input, clears it and resets Path, and the text
 * handlers keep Path in step with the visible box. On OK, ProcessApiSource reads the chosen source
 * and shows any error; DialogResult becomes OK only when a set was built.
 */
using System;
using System.IO;
using Selmerel.Core;
using Selmerel.Transfer.Rest;
using Selmerel.WindowsControls;
using Infragistics.Win.UltraWinEditors;
using System.Net;

namespace Selmerel.QueryEditor
{
    public partial class FormApiBrowserImportFile : OKCancelDialogForm
    {
        /// <summary>
        /// Created once in the constructor and reused for every OK click.
        /// </summary>
        OpenApiReader _openApiReader;

        public RestApiSet ApiSet { get; private set; }
        public string Path { get; set; }

        public FormApiBrowserImportFile()
        {
            InitializeComponent();
            _openApiReader = new OpenApiReader();
            radioFileButton.CheckedChanged += RadioFileButton_CheckedChanged;
            fileTextBoxAndButton1.filePathTextboxAndButton.textBoxFilePath.TextChanged += TextBoxFilePath_TextChanged;
            textBoxUrl.TextChanged += TextBoxUrl_TextChanged;
        }

        private void TextBoxUrl_TextChanged(object sender, EventArgs e)
        {
            Path = textBoxUrl.Text;
        }

        private void TextBoxFilePath_TextChanged(object sender, EventArgs e)
        {
            Path = fileTextBoxAndButton1.filePathTextboxAndButton.textBoxFilePath.Text;
        }

        private void RadioFileButton_CheckedChanged(object sender, EventArgs e)
        {
            if(radioFileButton.Checked)
            {
                lableUrl.Visible = false;
                textBoxUrl.Visible = false;
                fileTextBoxAndButton1.Visible = true;
                fileTextBoxAndButton1.filePathTextboxAndButton.textBoxFilePath.Text = string.Empty;
            }
            else
            {
                lableUrl.Visible = true;
                textBoxUrl.Visible = true;
                fileTextBoxAndButton1.Visible = false;
                textBoxUrl.Text = string.Empty;
            }

            // Clearing the box above already sets Path through its TextChanged handler; this
            // resets Path in both branches anyway.
            Path = string.Empty;
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            ProcessApiSource();
        }

        private void ProcessApiSource()
        {
            // Cleared first so a set from an earlier attempt cannot count as success.
            ApiSet = null;

            var filePath = fileTextBoxAndButton1.FilePath;

            // The file branch reads FileTextBoxAndButton.FilePath rather than Path; a missing file
            // builds nothing and leaves ApiSet null.
            if(radioFileButton.Checked && filePath.DoesFileExist)
            {
                using (var stream = new StreamReader(filePath.Path))
                {
                    // The file's UncPath becomes the base URL for the reader.
                    GetApiSet(stream.BaseStream , filePath.UncPath);
                }
            } 
            else if(!string.IsNullOrEmpty(Path) && radioUrlButton.Checked)
            {
                // Errors while opening the URL are shown to the user and leave ApiSet null.
                try
                {
                    using (var webclient = new System.Net.WebClient())
                    {
                        using (var apiStream = webclient.OpenRead(Path))
                        using (var apiStreamReader = new StreamReader(apiStream))
                        {
                            // Path serves as both the download address and the base URL.
                            GetApiSet(apiStreamReader.BaseStream, Path);
                        }
                    }
                }
                catch (Exception ex)
                {
                    InfoBox.ShowError(ex);
                }
            }

            if(ApiSet != null)
            {
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        private void GetApiSet(Stream stream, string baseUrl)
        {
            try
            {
                // Errors from the reader are shown and leave ApiSet at the null set by
                // ProcessApiSource.
                ApiSet = _openApiReader.BuildApiSet(stream, baseUrl);              
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }           
        }
    }
}
