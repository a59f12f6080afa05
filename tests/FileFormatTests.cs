/*
 * Checks QTPFileOps.Encrypt and Decrypt on a template text holding non-ASCII characters, an
 * escaped ampersand and a leading U+FEFF. One test round-trips the text in memory and through a
 * file written and read as the editor does it; the other checks that the encrypted form is one
 * line and hides the XML.
 */
using System;
using System.IO;
using QwikTouchProControls;
using Xunit;

namespace DorbeNex.Tests
{
    public class FileFormatTests
    {
        // A template as SerializeQTTemplate returns it: XmlSerializer through an XmlTextWriter in
        // UTF-8, so the text starts with the byte order mark decoded as U+FEFF and stays on one line.
        private const string TemplateText =
            "\uFEFF<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
            "<QTPTemplate xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">" +
            "<QTPControls><QTPControl><Id>1</Id><Type>TEXT</Type><Name>TEXT1</Name><Text>Café &amp; crème – 5 €</Text>" +
            "<Left>120.5</Left><Top>40</Top><Width>100</Width><Height>100</Height><ZIndex>1</ZIndex><Angle>0</Angle><Opacity>1</Opacity>" +
            "<FontColor><Type>LINEAR</Type><GradientStops><QTPGradientStop><Offset>0</Offset><GradientColor><A>255</A><R>0</R><G>0</G><B>0</B>" +
            "<ScA>1</ScA><ScR>0</ScR><ScG>0</ScG><ScB>0</ScB></GradientColor></QTPGradientStop></GradientStops>" +
            "<StartPoint1>0</StartPoint1><StartPoint2>0</StartPoint2><EndPoint1>1</EndPoint1><EndPoint2>1</EndPoint2><OriginX>0.5</OriginX><OriginY>0.5</OriginY></FontColor>" +
            "<FontSize>12</FontSize><FontWeight>BOLD</FontWeight><TextWrapping>true</TextWrapping><isHitTest>true</isHitTest>" +
            "<QTPMacroDefs><QTPMacroDef><Source>TEXT1</Source><Event>Click</Event><Actions><QTPMacroAction><Action>Show Message</Action>" +
            "<Parameters><string>Message;Hello</string></Parameters></QTPMacroAction></Actions></QTPMacroDef></QTPMacroDefs></QTPControl></QTPControls>" +
            "<Description>Front counter</Description><Columns>19</Columns><Rows>10</Rows><isDemo>true</isDemo>" +
            "<Default_WindowMode>Normal</Default_WindowMode><Default_Monitor>0</Default_Monitor><isDirty>true</isDirty></QTPTemplate>";

        [Fact]
        public void TemplateTextSurvivesTheFileRoundTrip()
        {
            // A trailing CRLF is added to show that line breaks inside the plain text come back
            // unchanged.
            string withLineBreak = TemplateText + "\r\n";
            Assert.Equal(withLineBreak, QTPFileOps.Decrypt(QTPFileOps.Encrypt(withLineBreak)));

            // Written and read back the way SaveTemplate and OpenTemplate do it.
            string file = Path.Combine(Path.GetTempPath(), "fileFormat" + Guid.NewGuid().ToString("N") + ".qtt");
            try
            {
                // WriteLine puts Environment.NewLine after the encrypted text and ReadToEnd keeps
                // it, so Decrypt receives that trailing newline too.
                TextWriter tw = new StreamWriter(file);
                tw.WriteLine(QTPFileOps.Encrypt(TemplateText));
                tw.Close();
                StreamReader reader = File.OpenText(file);
                string read = reader.ReadToEnd();
                reader.Close();

                // The newline is still on the read text, yet the next assertions show Decrypt
                // returns the template without it.
                Assert.EndsWith(Environment.NewLine, read);
                string decrypted = QTPFileOps.Decrypt(read);
                // The leading U+FEFF must come back as the first character, so it travels through
                // the file as part of the encrypted content.
                Assert.Equal('\uFEFF', decrypted[0]);
                Assert.Equal(TemplateText, decrypted);
            }
            finally
            {
                // The finally block removes the file even when an assertion fails.
                File.Delete(file);
            }
        }

        [Fact]
        public void EncryptedTextIsOneLineAndHidesTheXml()
        {
            string encrypted = QTPFileOps.Encrypt(TemplateText);

            // Neither \n nor \r may appear, since each template is stored as one line written by
            // WriteLine.
            Assert.DoesNotContain("\n", encrypted);
            Assert.DoesNotContain("\r", encrypted);
            // The root element name must not show through, so the XML cannot be read in the file.
            Assert.DoesNotContain("QTPTemplate", encrypted);
        }
    }
}
