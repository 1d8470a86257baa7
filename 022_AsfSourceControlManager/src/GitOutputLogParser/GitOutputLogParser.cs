/*
 * Splits a process output stream into lines and raises OutPutReceived for each one. Lines ended by
 * a lone carriage return are flagged so a display can overwrite the previous line, as progress
 * output does. It reads one character at a time until the stream ends and builds each line without
 * any CR or LF characters.
 */
namespace Asf.SourceControlManager.GitOutputLogParser
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using Asf.SourceControlManager.ProcessCaller;
    using System.IO;
    public class GitOutputLogParser
    {
        #region public methods

        public void ParseOutputStream(StreamReader streamReader)
        {
            string word = string.Empty;
            while (!streamReader.EndOfStream)
            {
                char[] buffer = new char[1];
                streamReader.Read(buffer, 0, buffer.Length);
                
                if (!buffer.First().Equals('\n'))
                {
                    if (!buffer.First().Equals('\r'))
                    {
                        word += new String(buffer);
                    }
                }

                // A carriage return ends a line that should overwrite the previous one. A "\r\n"
                // pair emits that line once as a non-overwriting line.
                if (buffer.First().Equals('\r'))
                {
                    // Example: for "10%\r20%\r\n" the first CR emits "10%" with overwrite true;
                    // the second CR is followed by LF, so nothing is emitted until the LF, which
                    // emits "20%" with overwrite false.
                    if (streamReader.Peek() != '\n')
                    {
                        if (this.OutPutReceived != null)
                        {
                            this.OutPutReceived(this, new DataReceivedEventArgs(word, true));
                        }
                        word = string.Empty;
                    }
                }
                else if (buffer.First().Equals('\n'))
                {
                    if (this.OutPutReceived != null)
                    {
                        this.OutPutReceived(this, new DataReceivedEventArgs(word, false));
                    }
                    word = string.Empty;
                }
            }
        }
        #endregion

        #region Events and Delegates 
        public delegate void DataReceivedHandler(object sender, DataReceivedEventArgs e);
        public event DataReceivedHandler OutPutReceived;
       
        #endregion
    }
}
