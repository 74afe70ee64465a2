/*
 * Runs InputController against SDL's own event queue. Each test first clears the subscribers left
 * by earlier tests, then wires an EventManager, InputController and SDLViewer together, queues key
 * or quit events, and checks two things: that Run returns within the time limit, and which
 * formation requests reached the recording handler.
 */
using System.Collections.Generic;
using Xunit;

namespace PatrullaAguila.Tests
{
    public class InputControllerTests
    {
        public InputControllerTests()
        {
            // xUnit builds a new instance for each test, so this clearing runs before every test
            // and leaves no earlier controller reacting to the events queued here.
            Sdl.ForgetSubscribers();
        }

        // The parts as Patrulla joins them, with a recorder in Moure's place.
        static InputController Controller(List<TipusFormacio> requested)
        {
            EventManager eventManager = new EventManager();
            eventManager.OnEntityMoveRequestEvent += (sender, e) => requested.Add(e.Formacio);
            InputController inputController = new InputController(eventManager);
            // Built only for what its constructor does; the viewer object itself is not kept.
            new SDLViewer(eventManager);
            return inputController;
        }

        [Fact]
        public void KeypadOneToSixRequestTheSixFormationsAndOtherKeysNothing()
        {
            List<TipusFormacio> requested = new List<TipusFormacio>();
            InputController inputController = Controller(requested);

            // Keypad7 goes first and must add nothing; Escape goes last so that Run ends only
            // after the six keys in between are handled.
            Sdl.PushKey(Sdl.Keypad7);
            // Keypad1 + i gives the key numbers 257 to 262, which are Keypad1 to Keypad6.
            for (int i = 0; i < 6; i++) Sdl.PushKey(Sdl.Keypad1 + i);
            Sdl.PushKey(Sdl.Escape);

            // Ends gives false when Run has not returned after 30 seconds.
            Assert.True(Sdl.Ends(inputController.Run));
            Assert.Equal(new[] { TipusFormacio.Cunya, TipusFormacio.Ascua, TipusFormacio.Fletxa,
                TipusFormacio.SuperMirlo, TipusFormacio.Mirlo, TipusFormacio.Poker }, requested);
        }

        [Fact]
        public void EscapeQAndClosingTheWindowEachEndRun()
        {
            foreach (System.Action push in new System.Action[] { () => Sdl.PushKey(Sdl.Escape), () => Sdl.PushKey(Sdl.Q), Sdl.PushQuit }) {
                InputController inputController = Controller(new List<TipusFormacio>());
                push();
                Assert.True(Sdl.Ends(inputController.Run));
            }
        }
    }
}
