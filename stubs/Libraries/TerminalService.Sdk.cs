// Stand-in for TerminalService.Sdk: a terminal's files, kept in one folder a terminal on this machine.
using System;
using System.IO;

namespace TerminalService.Sdk.Interfaces
{
    public interface ITerminalService
    {
        /// <returns>the file's text, or null when the terminal has no such file</returns>
        string GetFile(string terminalName, string fileName);

        void SaveFile(string terminalName, string fileName, string content);
    }
}

namespace TerminalService.Sdk.Services
{
    public class FolderTerminalService : Interfaces.ITerminalService
    {
        private readonly string _root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "terminals");

        public string GetFile(string terminalName, string fileName)
        {
            var path = Path.Combine(_root, terminalName, fileName);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        public void SaveFile(string terminalName, string fileName, string content)
        {
            var folder = Directory.CreateDirectory(Path.Combine(_root, terminalName));
            File.WriteAllText(Path.Combine(folder.FullName, fileName), content);
        }
    }
}
