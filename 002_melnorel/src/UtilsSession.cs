using System;
using System.Windows.Controls;
using Microsoft.Win32;
using Infragistics.Windows.DockManager.Events;
using Infragistics.Windows.Ribbon;
using System.Collections.Generic;
using Infragistics.Windows.Editors.Events;
using Infragistics.Windows.DataPresenter;
using System.Windows;
using Infragistics.Windows.DockManager;
using melnorel;
using System.Diagnostics;
using System.Collections;
using Microsoft.Reporting.WinForms;
using System.Data.OleDb;

namespace melnorel
{
    /// <summary>
    /// Static holder for session state shared across the app: the dock manager, the ribbon groups
    /// that get enabled or disabled, the loaded-pane flags and the lists driving the PDF merge.
    /// </summary>
    class UtilsSession
    {

        public static ContentPane m_cp = null; // Temporary ContentPane
        public static int m_site = 0;
        public static bool started = false;

        // Utilizzo del riferimento ad XamDockManager
        public static TabGroupPane cpCont; // procedere come da esempio per inserire nel Content Pane principale dell'applicazione altre dashboard o finestre generiche

        // DockManager riferimento principale e menu per i siti
        public static XamDockManager dockMan;
        public static GalleryTool siteList;
        public static GalleryItemGroup siteKey;
        public static MenuTool siteGallery;

        // ribbon groups are used to manage enable/disable rules
        public static RibbonGroup btConAnagSite;
        public static RibbonGroup btnConManageBudget;
        public static RibbonGroup btnConManageMon;
        public static RibbonGroup btnConManagePay;
        public static RibbonGroup btnConManageAdv;
        public static RibbonGroup btnBaseSale;

        public static MenuTool menuToolSites;

        public static ContentPane cpSchedule;

        public static int idJob;


        public static ContentPane getActivePane()
        {
          return UtilsSession.dockMan.ActivePane;
        }

        /// <summary>
        /// Looks only at the direct items of cpCont, so a pane docked or floated elsewhere counts
        /// as missing. Each item is cast to ContentPane, so any other item type throws.
        /// </summary>
        public static bool existPane(string name)
        {
            for (int i = 0; i < UtilsSession.cpCont.Items.Count; i++)
            {
                ContentPane pane = (ContentPane)UtilsSession.cpCont.Items[i];

                if (pane.Name == name)
                    return true;
            }

            return false;
        }

        public static ContentPane getPane(string name)
        {
            for (int i = 0; i < UtilsSession.cpCont.Items.Count; i++)
            {
                ContentPane pane = (ContentPane)UtilsSession.cpCont.Items[i];

                if (pane.Name == name)
                    return pane;
            }

            return null;
        }

        public static Dictionary<string, object> cpLoaded = new Dictionary<string, object>();

        /// <summary>
        /// A name that was never registered counts as not loaded, the same as one stored as false.
        /// </summary>
        public static bool existPaneLoaded(string name)
        {
            if (cpLoaded.ContainsKey(name))
            {
                if ((bool)cpLoaded[name])
                    return true;
            }

            return false;
        }

        public static void setCpLoaded(string name, bool loaded)
        {
            cpLoaded[name] = loaded;

        }

        /// <summary>
        /// Returns the part of the active pane's name before UtilsMisc.m_separator. For "budget" +
        /// separator + "12" it gives "budget". If there is no active pane or the separator is
        /// absent, the exception falls to the catch and the result is "".
        /// </summary>
        public static string getActivePaneName()
        {
            try
            {
                return UtilsSession.dockMan.ActivePane.Name.Substring(0, UtilsSession.dockMan.ActivePane.Name.IndexOf(UtilsMisc.m_separator));
            }
            catch (Exception eee)
            {
                eee.ToString();
                return "";
            }
        }

	public static void terminateMelnoRel(){

			try{
			    Process[] processes = System.Diagnostics.Process.GetProcessesByName("melnorel");

				foreach(Process p in processes)
			    {
			    	if (p.SessionId == Process.GetCurrentProcess().SessionId) p.Kill();
				}
			}catch(Exception){

			}	
	}

	// esempio si chiama con : "pdftk file1.pdf file2.pdf file3.pdf cat output unione.pdf" che fa esattamente quello che serve ...	
	// il nome del file e l'output devono venire dalla stampa specifica di qualche documento !!	
	public static ArrayList printUnionState = new ArrayList();

	public static ArrayList printUnionCreate = new ArrayList();

	public static string printUnionDestination = "";

	/// <summary>
	/// Counts down the pending PDFs and merges once none are left. A name that is not pending still
	/// triggers the merge if the list is already empty.
	/// </summary>
	public static void notifyPdfCreated(string name) {

		// qui la comunicazione che ha finito di creare il pdf e quindi puo fare il merge.
		for (int i = 0; i < printUnionState.Count; i++) {
		    string sApp = Convert.ToString(printUnionState[i]);	
			// RemoveAt shifts the later items down without i going back, so a duplicate name
			// sitting right after a match is skipped and stays pending.
			if ( sApp == name ) {
				printUnionState.RemoveAt(i); // rimuove oggetti fatti 
			}
		}
		
		if (printUnionState.Count == 0) {
			 mergePdf();
		}
	}

	// esegue il merge dei file tra quelli creati nella lista.
	public static void mergePdf() {

    	string commandLine = "";

    	for ( int i=0; i<printUnionCreate.Count;i++){
    			commandLine = commandLine + "\"" + UtilsMisc.tempDir + Convert.ToString(printUnionCreate[i]) +".pdf\" ";
    	}

            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName="pdftk.exe";
             // The pdftk form is "<inputs> cat output <target>". The destination is quoted so
             // paths with spaces survive.
             startInfo.Arguments = commandLine + " cat output " + "\""+UtilsSession.printUnionDestination+"\"";
            // The process is started and not waited on, so the message below appears before pdftk
            // has finished writing the file.
            Process.Start(startInfo);

        UtilsMisc.openMessageWindow("PDF Unione creato correttamente");
        
	}

    }
}
