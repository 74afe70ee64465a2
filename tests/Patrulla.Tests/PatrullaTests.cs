using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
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

        // The program started with a quit already queued: it draws its first formation and returns.
        static Patrulla Started()
        {
            new SDLViewer(new EventManager());   // SDL's event queue, so that the quit waits for the program
            Sdl.PushQuit();
            Task<Patrulla> start = Task.Run(() => new Patrulla());
            Assert.True(start.Wait(TimeSpan.FromSeconds(30)));
            return start.Result;
        }

        [Fact]
        public void StartDrawsCunyaOnTheGridAndQuitEndsTheProgram()
        {
            Started();

            Formacio formacio = new Formacio();
            Assert.True(formacio.inicialitzarFormacions("../../formacions.txt"));
            TipusCoordenada[] cunya = formacio.obtenir_posicions_formacio(TipusFormacio.Cunya);
            for (int i = 0; i < 7; i++)
                Assert.Equal(colours[i].ToArgb(), Sdl.ScreenPixel(cunya[i].y * 50 + 25, cunya[i].x * 50 + 25).ToArgb());
            Assert.Equal(Color.White.ToArgb(), Sdl.ScreenPixel(350, 350).ToArgb());   // the grid's far corner
            Assert.Equal(Color.Black.ToArgb(), Sdl.ScreenPixel(351, 351).ToArgb());
        }

        // As Moure reads the plan: each aircraft's cell at each step, from the old formation to the new.
        [Fact]
        public void EveryChangeOfFormationMovesOneCellAStepWithoutCollisions()
        {
            Patrulla patrulla = Started();
            Formacio formacions = new Formacio();
            Assert.True(formacions.inicialitzarFormacions("../../formacions.txt"));
            TipusDijkstra[,,] ect = new TipusDijkstra[7, 7, 20];
            Planificador planificador = new Planificador(7, 7, 20, formacions, ect);

            for (TipusFormacio anterior = TipusFormacio.Cunya; anterior <= TipusFormacio.Poker; anterior++) {
                for (TipusFormacio actual = TipusFormacio.Cunya; actual <= TipusFormacio.Poker; actual++) {
                    if (actual == anterior) continue;
                    int passos = planificador.planificarMoviments(anterior, actual);
                    Assert.NotEqual(-1, passos);

                    TipusCoordenada[] cells = formacions.obtenir_posicions_formacio(anterior);
                    for (int temps = 0; temps <= passos; temps++) {
                        TipusCoordenada[] previous = cells;
                        cells = new TipusCoordenada[7];
                        for (int avio = 0; avio < 7; avio++) {
                            Assert.True(patrulla.posicioAvio(ect, temps, avio, out cells[avio]));
                            Assert.True(Math.Abs(cells[avio].x - previous[avio].x) + Math.Abs(cells[avio].y - previous[avio].y) <= 1, $"{anterior} to {actual}: aircraft {avio} jumps at step {temps}");
                        }
                        Assert.Equal(7, cells.Distinct().Count());
                        if (temps == 0) Assert.Equal(previous, cells);
                    }
                    Assert.Equal(formacions.obtenir_posicions_formacio(actual), cells);
                }
            }

            planificador.inicialitzarETC();
            Assert.False(patrulla.posicioAvio(ect, 0, 0, out _));
        }
    }
}
