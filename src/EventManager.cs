// Especiffic de SDL
using SdlDotNet;

namespace PatrullaAguila {
    public class EventManager {
        // Delegat per a la publicació dels esdeveniments de desplaçament
        // Declaració del delegat...
        public delegate void EntityMoveRequestEventHandler(object sender, EntityMoveRequestEventArgs e);

        // Declaració de l'esdeveniment...
        public event EntityMoveRequestEventHandler OnEntityMoveRequestEvent;

        public event QuitEventHandler OnQuitEvent;

        /// <summary>
        /// Dispatch by runtime type name; a move request with no subscriber would throw, and other
        /// types such as TickEventArgs are ignored.
        /// </summary>
        public void Publish(object obj) {
            if (obj.GetType().Name == "QuitEventArgs") {
                if (this.OnQuitEvent != null) OnQuitEvent(this, (QuitEventArgs)obj);
            } else if (obj.GetType().Name == "EntityMoveRequestEventArgs") OnEntityMoveRequestEvent(this, (EntityMoveRequestEventArgs)obj);
        }
    }
}
