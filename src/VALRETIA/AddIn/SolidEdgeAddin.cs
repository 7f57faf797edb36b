/*
 * Wraps either a Solid Edge add-in object or an application object. It exposes the application,
 * two version numbers parsed from the application's version string, and typed views of the add-in.
 * Each constructor fills the two fields once, and every member afterwards only reads them. The
 * version properties throw when no application is held. Each interface property returns null when
 * the add-in does not implement that interface, or when the wrapper was built from an application.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;

namespace VALRETIA.AddIn
{
    internal class SolidEdgeAddin
    {

        private SolidEdgeFramework_VALRETIA.Application _application;
        private SolidEdgeFramework_VALRETIA.AddIn _addInInstance;

        internal SolidEdgeAddin (SolidEdgeFramework_VALRETIA.AddIn SEAddin)
        {
            _addInInstance = SEAddin;
            // With a null add-in the application also stays null, so both version properties then
            // throw InvalidOperationException.
            if (SEAddin != null)
            {
                // The as cast leaves the application null if the add-in's Application is not of
                // this type.
                _application = SEAddin.Application as SolidEdgeFramework_VALRETIA.Application;
            }
        }

        internal SolidEdgeAddin (SolidEdgeFramework_VALRETIA.Application SEApplication)
        {
            _addInInstance = null;
            _application = SEApplication;
        }

        public SolidEdgeFramework_VALRETIA.Application Application
        {
            get { return _application; }
        }

        public int SolidEdgeMainVersion
        {
            get
            {
                if (_application == null)
                {
                    throw (new InvalidOperationException("Application is null."));
                }
                // Splits the version string on dots and takes the first part as the main version:
                // "12.3.5" gives 12, and a non-numeric first part gives -1.
                string[] subs = _application.Version.Split('.');
                int ver;
                if (subs.Length >= 0)
                {
                    try
                    {
                        ver = int.Parse(subs[0]);
                    }
                    catch
                    {
                        ver = -1;
                    }
                }
                else
                {
                    return -1;
                }
                return ver;
            }
        }

        public int SolidEdgeMaintenancePack
        {
            get
            {
                if (_application == null)
                {
                    throw (new InvalidOperationException("Application is null."));
                }
                string[] subs = _application.Version.Split('.');
                int maint;
                // Needs at least three dot-separated parts: "12.3.5" yields 5, while "12.3" yields
                // -1.
                if (subs.Length >= 3)
                {
                    try
                    {
                        maint = int.Parse(subs[2]);
                    }
                    catch
                    {
                        maint = -1;
                    }
                }
                else
                {
                    return -1;
                }
                return maint;
            }
        }

        public SolidEdgeFramework_VALRETIA.ISEAddIn AddIn
        {
            // Null when built through the application constructor or when the add-in lacks this
            // interface; the other interface properties below behave the same way.
            get { return _addInInstance as SolidEdgeFramework_VALRETIA.ISEAddIn; }
        }

        public SolidEdgeFramework_VALRETIA.ISEAddInEx AddInEx
        {
            get { return _addInInstance as SolidEdgeFramework_VALRETIA.ISEAddInEx; }
        }

        public SolidEdgeFramework_VALRETIA.ISEAddInEx2 AddInEx2
        {
            get { return _addInInstance as SolidEdgeFramework_VALRETIA.ISEAddInEx2; }
        }

        public SolidEdgeFramework_VALRETIA.ISolidEdgeBar EdgeBar
        {
            get { return _addInInstance as SolidEdgeFramework_VALRETIA.ISolidEdgeBar; }
        }

        public SolidEdgeFramework_VALRETIA.ISolidEdgeBarEx EdgeBarEx
        {
            get { return _addInInstance as SolidEdgeFramework_VALRETIA.ISolidEdgeBarEx; }
        }

        public SolidEdgeFramework_VALRETIA.ISolidEdgeBarEx2 EdgeBarEx2
        {
            get { return _addInInstance as SolidEdgeFramework_VALRETIA.ISolidEdgeBarEx2; }
        }

    }

}
