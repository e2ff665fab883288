// Example host: plays Explorer's part for the extension, through the SharpShell stand-in's
// Explorer side. It reads commands from standard input, one a line, paths separated by spaces:
//   menu PATH...     hands the selection to a context menu handler and prints its menu
//   click NAME       clicks that item of the last menu
//   overlay PATH...  asks both overlay handlers whether each path gets their overlay
//   quit             ends it, as does the end of the input
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Intel.Calnotor.Pinning.ShellExt;
using SharpShell.Interop;

namespace ShellHost
{
    internal static class Program
    {
        private static void Main()
        {
            // Explorer loads each overlay handler once and asks it about every item it shows.
            IShellIconOverlayIdentifier pinOverlay = new CalnotorIconOverlay();
            IShellIconOverlayIdentifier solidOverlay = new CalnotorSolidIconOverlay();
            ContextMenuStrip lastMenu = null;

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                string[] paths = words.Skip(1).ToArray();

                switch (words[0])
                {
                    case "menu":
                        // Each right-click gets a new handler, as in Explorer.
                        var menuHandler = new CalnotorContextMenu();
                        ((IShellExtInit)menuHandler).Initialize(paths);
                        lastMenu = ((IContextMenu)menuHandler).QueryContextMenu();
                        if (lastMenu == null)
                            Console.WriteLine("no menu");
                        else if (lastMenu.Items.Count == 0)
                            Console.WriteLine("empty menu");
                        else
                            foreach (ToolStripItem item in lastMenu.Items)
                                Console.WriteLine($"{item.Name}\t{item.Text}\t{(item.Enabled ? "enabled" : "disabled")}");
                        break;
                    case "click":
                        ToolStripItem clicked = lastMenu?.Items[paths.FirstOrDefault() ?? ""];
                        if (clicked == null || !clicked.Enabled)
                        {
                            Console.WriteLine("no such item in the last menu");
                            break;
                        }
                        clicked.PerformClick();
                        Console.WriteLine($"clicked {clicked.Name}");
                        break;
                    case "overlay":
                        foreach (string path in paths)
                        {
                            var attributes = (FILE_ATTRIBUTE)(File.Exists(path) || Directory.Exists(path) ? File.GetAttributes(path) : 0);
                            Console.WriteLine($"{path}\tpin overlay: {(pinOverlay.IsMemberOf(path, attributes) ? "yes" : "no")}\tsolid overlay: {(solidOverlay.IsMemberOf(path, attributes) ? "yes" : "no")}");
                        }
                        break;
                    case "quit":
                        return;
                    default:
                        Console.WriteLine("commands: menu PATH..., click NAME, overlay PATH..., quit");
                        break;
                }
            }
        }
    }
}
