/*
 * Lets the communication threads update the Windows Forms GUI. Each ThreadSafe method checks
 * MainWin. Off the UI thread, it re-calls itself there through a blocking Invoke. On the UI
 * thread, or when MainWin is null, it raises its static event directly. Once MainWin is set,
 * handlers therefore run on the UI thread. The refresh_ methods only forward to these methods.
 * ControlExtensions offers the same choice for any control and action, with a non-blocking
 * variant.
 */
using pc_Configuration_Control;
using System;
using System.Windows.Forms;

namespace pc_Configuration_Control
{
    public delegate void UpdateTextNamesDelegate(int zone_number);
    public delegate void UpdatePanelNamesDelegate(int offset);
    public delegate void UpdateCompanyNameDelegate();
    public delegate void redraw_forms_delegate();

    /// <summary>
    /// Static class to help communication between the two main background threads that run the program and the gui threads.
    /// </summary>
    public static class static_routines
    {
        /// <summary>
        /// Set this to the main form before background threads call these methods. While it is
        /// null, events run on the calling thread.
        /// </summary>
        public static Form MainWin;

        public static event UpdateTextNamesDelegate OnUpdateTextNames;
        public static event UpdatePanelNamesDelegate OnUpdatePanelNames;
        public static event UpdateCompanyNameDelegate OnUpdateCompanyName;
        public static event redraw_forms_delegate OnRefreshRequest;

        public static void refresh_text_names(int zone_number)
        {
            ThreadSafeUpdateTextNames(zone_number);
        }

        public static void refresh_panel_names(int offset)
        {
            ThreadSafeUpdatePanelNames(offset);
        }

        public static void refresh_company_name()
        {
            ThreadSafeUpdateCompanyName();
        }

        public static void redraw_screens()
        {
            ThreadSafeRedrawScreen();
        }

        
        

        public static void ThreadSafeUpdateTextNames(int zone_number)
        {
            // Invoke blocks the caller until the handler has finished on the UI thread. The
            // re-entered call then finds InvokeRequired false and raises the event.
            if (MainWin != null && MainWin.InvokeRequired)
            {
                MainWin.Invoke(new UpdateTextNamesDelegate(ThreadSafeUpdateTextNames), new object[] { zone_number });
                return;
            }
            // The event is raised without a null check, so at least one handler must be subscribed
            // before this runs. The same holds for every event in this class.
            OnUpdateTextNames(zone_number);
        }

        public static void ThreadSafeRedrawScreen()
        {
            if (MainWin != null && MainWin.InvokeRequired)
            {
                MainWin.Invoke(new redraw_forms_delegate(ThreadSafeRedrawScreen), new object[] { });
                return;
            }
            OnRefreshRequest();
        }

        public static void ThreadSafeUpdatePanelNames(int offset)
        {
            if (MainWin != null && MainWin.InvokeRequired)
            {
                MainWin.Invoke(new UpdatePanelNamesDelegate(ThreadSafeUpdatePanelNames), new object[] { offset });
                return;
            }
            OnUpdatePanelNames(offset);
        }

        public static void ThreadSafeUpdateCompanyName()
        {
            if (MainWin != null && MainWin.InvokeRequired)
            {
                // This delegate takes no arguments, so Invoke is called without an argument array.
                MainWin.Invoke(new UpdateCompanyNameDelegate(ThreadSafeUpdateCompanyName));
                return;
            }
            OnUpdateCompanyName();
        }

        /// <summary>
        /// Its delegate type, declared in utils.cs, takes the new text as a single string.
        /// </summary>
        public static event refresh_current_Text_name_delegate OnTextNameChange;

        public static void ThreadSafeTextNameChange(string value)
        {
            if (MainWin != null && MainWin.InvokeRequired)
            {
                MainWin.Invoke(new refresh_current_Text_name_delegate(ThreadSafeTextNameChange), new object[] {value});
                return;
            }

            OnTextNameChange(value);
        }

        public static event refresh_comms_status_bar_text_delegate OnCommsStatusChange;

        public static void ThreadSafeComms_status_change(string value)
        {
            if (MainWin != null && MainWin.InvokeRequired)
            {
                MainWin.Invoke(new refresh_comms_status_bar_text_delegate(ThreadSafeComms_status_change), new object[] { value });
                return;
            }

            OnCommsStatusChange(value);
        }

        public static event refresh_comms_status_bar_text_delegate OnCommsRxChange;

        public static void ThreadSafeComms_rx_change(string value)
        {
            if (MainWin != null && MainWin.InvokeRequired)
            {
                MainWin.Invoke(new refresh_comms_status_bar_text_delegate(ThreadSafeComms_rx_change), new object[] { value });
                return;
            }

            OnCommsRxChange(value);
        }
    }

    public static class ControlExtensions
    {
        /// <summary>
        /// Executes the Action asynchronously on the UI thread, does not block execution on the calling thread.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="code"></param>
        public static void UIThread(this Control control, Action code)
        {
            // When already on the UI thread, the action runs at once on the caller. It runs
            // asynchronously only when called from another thread.
            if (control.InvokeRequired)
            {
                control.BeginInvoke(code);
                return;
            }
            code.Invoke();
        }

        /// <summary>
        /// Executes the Action synchronously on the UI thread.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="code"></param>
        public static void UIThreadInvoke(this Control control, Action code)
        {
            if (control.InvokeRequired)
            {
                // Invoke waits for the action to finish, so an exception the action throws comes
                // back to the caller through Invoke.
                control.Invoke(code);
                return;
            }
            code.Invoke();
        }
    }
}
