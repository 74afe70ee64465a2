/*
 * Turns SDL keyboard and window-close events into EventManager publications and runs the main
 * loop. The constructor subscribes to the manager's quit event, so a published QuitEventArgs sets
 * quitFlag. Escape, Q or a window close publish that event. Keypad 1 to 6 publish a move request
 * for Cunya through Poker. Run keeps polling until the flag is set and publishes a tick on each
 * pass.
 */
using SdlDotNet;

namespace PatrullaAguila
{
    public class InputController
    {
        private bool quitFlag;
        private EventManager eventManager;

        public InputController(EventManager eventManager) {
            this.eventManager = eventManager;
            // This subscription is what lets Run end, since SetQuitFlag is the only place that
            // writes quitFlag.
            this.eventManager.OnQuitEvent += new QuitEventHandler(SetQuitFlag);

            // Subscriu als events del teclat
            Events.KeyboardDown += this.KeyboardDown;
            Events.Quit += this.Quit;
        }

        // Rep l'esdeveniment d'aturada del sistema
        private void SetQuitFlag(object eventManager, QuitEventArgs e) {
            this.quitFlag = true;
        }

        // Publica l'esdeveniment de tecla premuda
        private void KeyboardDown(object sender, KeyboardEventArgs e) {
            if (e.Key == Key.Escape || e.Key == Key.Q) eventManager.Publish(new QuitEventArgs());
            else
                if (e.Key == Key.Keypad1) eventManager.Publish(new EntityMoveRequestEventArgs(TipusFormacio.Cunya));
            else
                        if (e.Key == Key.Keypad2) eventManager.Publish(new EntityMoveRequestEventArgs(TipusFormacio.Ascua));
            else
                            if (e.Key == Key.Keypad3) eventManager.Publish(new EntityMoveRequestEventArgs(TipusFormacio.Fletxa));
            else
                                if (e.Key == Key.Keypad4) eventManager.Publish(new EntityMoveRequestEventArgs(TipusFormacio.SuperMirlo));
            else
                                    if (e.Key == Key.Keypad5) eventManager.Publish(new EntityMoveRequestEventArgs(TipusFormacio.Mirlo));
            else
                                        if (e.Key == Key.Keypad6) eventManager.Publish(new EntityMoveRequestEventArgs(TipusFormacio.Poker));
        }

        private void Quit(object sender, QuitEventArgs e) {
            this.eventManager.Publish(new QuitEventArgs());
        }

        public void Run() {
            while (!quitFlag) {
                // Traiem tots els missatges
                while (Events.Poll()) { }
                try {
                    // A SurfaceLostException from a tick handler is swallowed so the loop keeps
                    // running.
                    eventManager.Publish(new TickEventArgs());
                } catch (SurfaceLostException) {
                }
            }
        }
    }
}
