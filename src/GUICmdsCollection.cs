using System;
using System.Collections;
using System.Windows.Forms;

namespace browserClient
{
    public class GUICmdsCollection
    {
        private System.Collections.ArrayList commands;
        private GUIManager guiManager;

        /// <param name="guiManager">the GUI manager the commands are created for</param>
        internal GUICmdsCollection(GUIManager guiManager)
        {
            this.commands = new System.Collections.ArrayList();
            this.guiManager = guiManager;
        }

        /// <summary>
        /// adds a command to the last commands group of the collection
        /// </summary>
        /// <param name="cmdType">type of the command to add</param>
        /// <param name="args">arguments of the command</param>
        protected internal virtual void addCSCommand(int cmdType, Object[] args)
        {
            // New commands always join the last group; the first group is created on demand.
            if (this.commands.Count == 0)
            {
                GUICommands aCommand = new GUICommands(guiManager);
                this.commands.Add(aCommand);
            }
            ((GUICommands)this.commands[commands.Count - 1]).addCsCommand(cmdType, args);
        }

        /// <summary>
        /// adds all commands from another collection
        /// </summary>
        /// <param name="list">collection of commands</param>
        protected internal virtual void addCollection(GUICmdsCollection list)
        {
            // The groups themselves are shared with the other collection, not copied.
            this.commands.AddRange(list.commands);
        }
        
        /// <summary>
        /// returns the command located at index
        /// </summary>
        /// <returns>command in the index position</returns>
        internal virtual GUICommands getCommandAt(int index)
        {
            return (GUICommands)commands[index];
        }

        /// <returns> number of commands stored in the array </returns>
        protected internal virtual int getSize()
        {
            return this.commands.Count;
        }

        ///<summary>Execute the HTML of GUI commands which this object contains. </summary>
        ///<param name="executer">The window holding the doc into which the HTML is written.
        ///That is, the doc where the GUI commands are executed.</param>
        internal virtual void execute(DOMWndData executer)
        {
            // Groups run in the order they were added.
            for (int i = 0; i < commands.Count; i++)
            {
                ((GUICommands)(commands[i])).execCommands(executer);
            }
        }
    }
}
