// Stand-in for the Win32API class of the separate MG.BC.IServerLink assembly. user32 is not on
// this machine, so the cursor calls are done with the cursors of Windows Forms: a handle is the
// Windows Forms cursor's handle, kept so that SetCursor can show it again.
using System;
using System.Collections;
using System.Windows.Forms;

namespace MG.BC.IServerLink
{
    public class Win32API
    {
        private const int IDC_WAIT = 32514;
        private const int IDC_HAND = 32649;

        private static Hashtable cursors = new Hashtable();
        private static Cursor current = Cursors.Default;

        /// <summary>the handle of a system cursor by its id (32514 wait, 32649 hand); 0 for another id</summary>
        public static int LoadCursor(int hInstance, int cursorId)
        {
            Cursor cursor;
            switch (cursorId)
            {
                case IDC_WAIT:
                    cursor = Cursors.WaitCursor;
                    break;
                case IDC_HAND:
                    cursor = Cursors.Hand;
                    break;
                default:
                    return 0;
            }
            return remember(cursor);
        }

        /// <summary>shows the cursor of the handle and returns the handle of the one shown before</summary>
        public static int SetCursor(int hCursor)
        {
            int prev = remember(current);
            Cursor cursor;
            lock (cursors)
                cursor = (Cursor)cursors[hCursor];
            if (cursor != null)
            {
                current = cursor;
                Cursor.Current = cursor;
            }
            return prev;
        }

        private static int remember(Cursor cursor)
        {
            int handle = cursor.Handle.ToInt32();
            lock (cursors)
                cursors[handle] = cursor;
            return handle;
        }
    }
}
