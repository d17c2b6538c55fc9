/*
 * Sends message 0x203 straight to MyTextBox's WndProc and checks the selection it makes for a
 * caret position.
 */
using System;
using System.Windows.Forms;
using torriNia;
using Xunit;

namespace torriNia.Tests
{
    public class MyTextBoxTests
    {
        /// <summary>
        /// WndProc is protected, so only a subclass can call it.
        /// </summary>
        private class DoubleClickedTextBox : MyTextBox
        {
            public void DoubleClickAt(int caret)
            {
                // The message's parameters are zero, so the caret set here is the only position
                // the box is given.
                SelectionStart = caret;
                Message message = Message.Create(Handle, 0x203, IntPtr.Zero, IntPtr.Zero);
                WndProc(ref message);
            }
        }

        [Fact]
        public void DoubleClickSelectsBetweenTheNearestDelimiters()
        {
            using (DoubleClickedTextBox textBox = new DoubleClickedTextBox {Text = "ab cd,ef"})
            {
                // Caret 4 in "ab cd,ef" lies between the space at 2 and the comma at 5, giving
                // "cd".
                textBox.DoubleClickAt(4);
                Assert.Equal("cd", textBox.SelectedText);

                // With no delimiter before the caret the selection starts at 0.
                textBox.DoubleClickAt(0);
                Assert.Equal("ab", textBox.SelectedText);

                // With none after it the selection runs to the end.
                textBox.DoubleClickAt(7);
                Assert.Equal("ef", textBox.SelectedText);
            }
        }
    }
}
