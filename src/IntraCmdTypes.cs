namespace browserClient
{
    /// <summary>
    /// the browser commands that open a second browser window; they share GUICommands.execCs's switch with CmdTypes
    /// </summary>
    internal enum IntraCmdTypes
    {
        OPENTITLESECOND = ConstInterface.CS_CMD_OPEN_NEW_BROWSER_WINDOW,
        OPENTITLESECONDABSOLUTE = ConstInterface.CS_CMD_OPEN_NEW_BROWSER_WINDOW_URL,
        OPENTITLESECONDURLCTRL = ConstInterface.CS_CMD_OPEN_NEW_BROWSER_WINDOW_URL_CTRL
    }
}
