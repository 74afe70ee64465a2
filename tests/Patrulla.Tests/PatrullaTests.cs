using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Xunit;

namespace PatrullaAguila.Tests
{
    public class PatrullaTests
    {
        static readonly Color[] colours = { Color.Red, Color.White, Color.Yellow, Color.Green, Color.Blue, Color.Pink, Color.Purple };

        public PatrullaTests()
        {
            Sdl.ForgetSubscribers();
            // Started from the program's output folder, as the README starts it.
            Directory.SetCurrentDirectory(Path.Combine(AppContext.BaseDirectory, "../../../../../src/bin/Debug"));
        }

        [Fact]
        public void StartDrawsCunyaOnTheGridAndQuitEndsTheProgram()
        {
            new SDLViewer(new EventManager());   // SDL's event queue, so that the quit waits for the program
            Sdl.PushQuit();

            Assert.True(Sdl.Ends(() => new Patrulla()));

            Formacio formacio = new Formacio();
            formacio.inicialitzarFormacions("../../formacions.txt");
            Dictionary<TipusCoordenada, Color> expected = new Dictionary<TipusCoordenada, Color>();
            TipusCoordenada[] cunya = formacio.obtenir_posicions_formacio(TipusFormacio.Cunya);
            for (int i = 0; i < 7; i++) expected[cunya[i]] = colours[i];   // a later aircraft covers an earlier one
            foreach (KeyValuePair<TipusCoordenada, Color> cell in expected)
                Assert.Equal(cell.Value.ToArgb(), Sdl.ScreenPixel(cell.Key.y * 50 + 25, cell.Key.x * 50 + 25).ToArgb());
            Assert.Equal(Color.White.ToArgb(), Sdl.ScreenPixel(350, 350).ToArgb());   // the grid's far corner
            Assert.Equal(Color.Black.ToArgb(), Sdl.ScreenPixel(351, 351).ToArgb());
        }
    }
}
