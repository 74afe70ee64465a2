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

        // The program started with these keys and a quit already queued: it draws its first
        // formation, handles the keys and returns.
        static Patrulla Started(params int[] keys)
        {
            new SDLViewer(new EventManager());   // SDL's event queue, so that the quit waits for the program
            foreach (int key in keys) Sdl.PushKey(key);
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
            AssertDrawnOn(formacio.obtenir_posicions_formacio(TipusFormacio.Cunya));
            Assert.Equal(Color.White.ToArgb(), Sdl.ScreenPixel(350, 350).ToArgb());   // the grid's far corner
            Assert.Equal(Color.Black.ToArgb(), Sdl.ScreenPixel(351, 351).ToArgb());
        }

        static void AssertDrawnOn(TipusCoordenada[] cells)
        {
            for (int i = 0; i < 7; i++)
                Assert.Equal(colours[i].ToArgb(), Sdl.ScreenPixel(cells[i].y * 50 + 25, cells[i].x * 50 + 25).ToArgb());
        }

        // Cunya to Ascua has no plan: aircraft 5 reaches its cell before aircraft 2 passes there,
        // and then every cell beside it is taken. Nothing moves, so Fletxa is planned from Cunya;
        // from Ascua it has no plan either.
        [Fact]
        public void AChangeWithNoPlanLeavesTheAircraftWhereTheyStand()
        {
            string[] formacions = { "12 30 20 10 32 22 11", "34 35 45 36 26 24 46", "01 10 00 11 21 20 12" };
            string folder = Directory.CreateTempSubdirectory().FullName;
            string text = "x y\n";
            foreach (string posicions in formacions)
                text += string.Concat(posicions.Split(' ').Select(c => c[0] + " " + c[1] + "\n")) + "\n";
            File.WriteAllText(Path.Combine(folder, "formacions.txt"), text);
            Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(folder, "bin/Debug")).FullName);

            Started(Sdl.Keypad1 + 1, Sdl.Keypad1 + 2);
            Formacio formacio = new Formacio();
            formacio.inicialitzarFormacions("../../formacions.txt");   // false: Mirlo and Poker are missing
            AssertDrawnOn(formacio.obtenir_posicions_formacio(TipusFormacio.Fletxa));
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

            planificador.inicialitzarECT();
            Assert.False(patrulla.posicioAvio(ect, 0, 0, out _));
        }
    }
}
