/*
 * Declares internal Applet, AppletContext and JSObject types whose methods all return null, so
 * callers get null back unless a subclass overrides the virtual methods; nothing holds state or
 * needs a call order.
 */
using System;

namespace browserClient
{
    
    #region Applet classes
    
    internal class Applet {
        
        public virtual Applet getApplet(String s) {
            return null;
        }
        
        public virtual AppletContext getAppletContext() {
            return null;
        }
        
        public virtual String[][] getParameterInfo() {
            return null;
        }
        
        public virtual Uri getDocumentBase() {
            return null;
        }
    }
    
    internal class AppletContext {
        
        public virtual Applet getApplet(String s) {
            return null;
        }
    }
    
    internal class JSObject {
        
        /// <summary>
        /// Being static, this cannot be overridden, so callers always receive null here, even when
        /// passing a non-null applet.
        /// </summary>
        public static JSObject getWindow(Applet a){
            return null;    
        }
        
        /// <summary>
        /// Returns null whatever the arguments are, including null ones.
        /// </summary>
        public virtual String call(String s, Object[] a){
            return null;    
        }
        
        public virtual Object getMember(String s){
            return null;    
        }
        
        public virtual Object eval(String s){
            return null;    
        }
    }
    
    #endregion
}
