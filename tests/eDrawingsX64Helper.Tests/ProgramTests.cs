/*
 * Runs the helper program as a separate mono process with key=value arguments, then checks its
 * exit code, its standard output and the files it leaves. With the stub viewer, each print job is
 * one "print job=" line, so CountLines turns a run's output into a count of matching jobs.
 * Page-range parsing is tested in process through Form1.PagesRangeType.
 */
using System.Diagnostics;
using System.Drawing;
using System.IO;
using eDrawingsX64Helper;
using Xunit;

namespace eDrawingsX64Helper.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own random directory
        /// for drawing.png.
        /// </summary>
        private readonly string m_sDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        private string MakeDrawing(int nWidth, int nHeight)
        {
            string sPath = Path.Combine(m_sDir, "drawing.png");
            using (Bitmap bmp = new Bitmap(nWidth, nHeight))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    g.DrawLine(Pens.Black, 0, 0, nWidth - 1, nHeight - 1);
                bmp.Save(sPath);
            }
            return sPath;
        }

        private int Run(out string sOutput, params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + typeof(Form1).Assembly.Location + "\" \"" + string.Join("\" \"", args) + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process p = Process.Start(info))
            {
                // Output is read to the end before waiting, so a child that fills the pipe is not
                // left blocked.
                sOutput = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000));
                return p.ExitCode;
            }
        }

        /// <summary>
        /// Only lines that start with "print job=" count, so passing "print job=" itself counts
        /// every job.
        /// </summary>
        private static int CountLines(string sOutput, string sPart)
        {
            int nCount = 0;
            foreach (string sLine in sOutput.Split('\n'))
                if (sLine.StartsWith("print job=") && sLine.Contains(sPart))
                    nCount++;
            return nCount;
        }

        [Fact]
        public void ConvertJobNeverOverwrites()
        {
            string sOut;
            string sDrawing = MakeDrawing(40, 20);
            string sDst = Path.Combine(m_sDir, "out.png");
            // The second run to the same dst must not replace the first file: the test expects the
            // new image as "out (1).png", with the 40-pixel width, and sDst still present.
            Assert.Equal(0, Run(out sOut, "verb=convert", "file=" + sDrawing, "dst=" + sDst));
            Assert.Equal(0, Run(out sOut, "verb=convert", "file=" + sDrawing, "dst=" + sDst));
            using (Image img = Image.FromFile(Path.Combine(m_sDir, "out (1).png")))
                Assert.Equal(40, img.Width);
            Assert.True(File.Exists(sDst));
        }

        [Fact]
        public void FailuresEndWithOne()
        {
            string sOut;
            string sDrawing = MakeDrawing(40, 20);
            string sBad = Path.Combine(m_sDir, "bad.png");
            string sLog = Path.Combine(m_sDir, "log.html");
            File.WriteAllText(sBad, "not a drawing");
            // A file that is not an image must give exit code 1 and a log naming the
            // failed-loading handler and the path.
            Assert.Equal(1, Run(out sOut, "verb=convert", "file=" + sBad, "dst=" + Path.Combine(m_sDir, "out.png"), "log=" + sLog));
            Assert.Contains("<span>CloseApp(eDrawingsControl_OnFailedLoadingDocument(" + sBad + "))</span>", File.ReadAllText(sLog));
            // "Print" is rejected, so the verb is matched with case; copies=x is rejected too, and
            // sOut holds only this last run's empty output.
            Assert.Equal(1, Run(out sOut, "verb=Print", "file=" + sDrawing, "printer=Plotter"));
            Assert.Equal(1, Run(out sOut, "verb=print", "file=" + sDrawing, "printer=Plotter", "copies=x"));
            Assert.Equal("", sOut);
        }

        [Fact]
        public void PageRanges()
        {
            Form1.PagesRangeType all = new Form1.PagesRangeType();
            Assert.True(all.LoadFromString("ALL"));
            Assert.True(all.bPrintAll);

            Form1.PagesRangeType some = new Form1.PagesRangeType();
            // The "x" part is skipped rather than failing the string, and "5" becomes the range
            // 5-5.
            Assert.True(some.LoadFromString("1-3,x,5"));
            Assert.False(some.bPrintAll);
            Assert.Equal(2, some.ranges.Count);
            Assert.Equal(1, some.ranges[0].nPageFirst);
            Assert.Equal(3, some.ranges[0].nPageLast);
            Assert.Equal(5, some.ranges[1].nPageFirst);
            Assert.Equal(5, some.ranges[1].nPageLast);

            Assert.False(new Form1.PagesRangeType().LoadFromString("3-"));
        }

        [Fact]
        public void PrintJobPrintsEachRangePerCopy()
        {
            string sOut;
            string sDrawing = MakeDrawing(40, 20);
            // Two copies of two ranges give four jobs, each range once per copy; bw=1 gives
            // color=False.
            Assert.Equal(0, Run(out sOut, "verb=print", "file=" + sDrawing, "printer=Plotter", "copies=2", "pages=1-2,4", "bw=1"));
            Assert.Equal(4, CountLines(sOut, "printer=Plotter orientation=eLandscape paper=11690x8270 type=eWYSIWYG color=False"));
            Assert.Equal(2, CountLines(sOut, "pages=1-2"));
            Assert.Equal(2, CountLines(sOut, "pages=4-4"));

            Assert.Equal(0, Run(out sOut, "verb=print", "file=" + sDrawing, "printer=Plotter", "pages=1-2,4"));
            Assert.Equal(1, CountLines(sOut, "pages=4-4"));
        }

        [Fact]
        public void PrintRules()
        {
            string sOut;
            string sDrawing = MakeDrawing(40, 20);
            // orientation=1 gives portrait.
            Assert.Equal(0, Run(out sOut, "verb=print", "file=" + sDrawing, "printer=Plotter", "orientation=1"));
            Assert.Equal(1, CountLines(sOut, "orientation=ePortrait"));

            // A scale alone leaves the job eWYSIWYG, as one job.
            Assert.Equal(0, Run(out sOut, "verb=print", "file=" + sDrawing, "printer=Plotter", "scale=4"));
            Assert.Equal(1, CountLines(sOut, "type=eWYSIWYG"));
            Assert.Equal(1, CountLines(sOut, "print job="));

            // An unknown printer and the open range "3-" each end with 1 and print nothing.
            Assert.Equal(1, Run(out sOut, "verb=print", "file=" + sDrawing, "printer=NoSuchPrinter"));
            Assert.Equal(1, Run(out sOut, "verb=print", "file=" + sDrawing, "printer=Plotter", "pages=3-"));
            Assert.Equal("", sOut);
        }
    }
}
