/*
 * Declares three-byte serializable date and version records, plus the string delegate types that
 * static_routines uses for its status and text events.
 */
using System;
using System.Windows.Forms;

[Serializable]
public struct revision_date_format_t
{
    public byte month;
    public byte day;
    public byte year;
} 

[Serializable]
public struct revision_version_format_t
{
    public byte major_revision;
    public byte inter_revision;
    public byte minor_revision;
};

namespace pc_Configuration_Control
{
    public delegate void refresh_comms_status_bar_text_delegate(String value);
    public delegate void refresh_current_Text_name_delegate(String value);
    
}
