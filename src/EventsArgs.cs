/*
 * Event argument types passed to EventManager.Publish; a move request carries the target
 * formation, read back through the Formacio property.
 */
using System;

namespace PatrullaAguila
{
    public class TickEventArgs : EventArgs {
        public TickEventArgs() {
        }
    }

    public class EntityMoveRequestEventArgs : EventArgs {
        private TipusFormacio formacio;

        public EntityMoveRequestEventArgs(TipusFormacio formacio) {
            this.formacio = formacio;
        }

        public TipusFormacio Formacio { get { return (formacio); } }
    }
}
