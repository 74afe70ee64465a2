using SdlDotNet;
using System;

namespace PatrullaAguila {
    /// <summary>
    /// Owns the whole run: loads formations, builds the planner over a shared time-expanded table
    /// and blocks in the input loop until quit.
    /// </summary>
    class Patrulla {

        TipusFormacio formacioAnterior;
        TipusFormacio formacioActual;
        Formacio formacions;
        Planificador planificador;
        int maxX, maxY, maxTemps;
        TipusDijkstra[,,] ect;
        private EventManager eventManager;
        private InputController inputController;
        private SDLViewer sdlViewer;

        static System.Threading.Mutex mut = new System.Threading.Mutex();

        [STAThread]
        static void Main(string[] args) {
            new Patrulla();
        }

        public Patrulla() {
            maxX = 7;
            maxY = 7;
            maxTemps = 20;
            formacioAnterior = TipusFormacio.Inici;
            formacioActual = TipusFormacio.Inici;
            // One cell per grid square and time step; the planner fills it in place and Moure
            // reads aircraft positions from it.
            ect = new TipusDijkstra[maxX, maxY, maxTemps];
            formacions = new Formacio();
            formacions.inicialitzarFormacions(@"../../formacions.txt");
            planificador = new Planificador(maxX, maxY, maxTemps, formacions, ect);

            eventManager = new EventManager();
            eventManager.OnEntityMoveRequestEvent += new EventManager.EntityMoveRequestEventHandler(Moure);
            inputController = new InputController(eventManager);
            sdlViewer = new SDLViewer(eventManager);

            // Després de la inicialització, ja a la formació Cunya...
            formacioActual = TipusFormacio.Cunya;
            // The first formation is drawn directly, without planning, so formacioAnterior must
            // hold it before any key press.
            sdlViewer.ShowFormacio(formacions.obtenir_posicions_formacio(formacioActual));   
            formacioAnterior = formacioActual;

            // Blocks here; every later move happens inside the Moure event handler.
            inputController.Run();
        }

        public void Moure(object sender, EntityMoveRequestEventArgs e) {
            // Si altra thread té el mutex, no es fa res
            if (!mut.WaitOne(0, false)) return;

            formacioActual = e.Formacio;

            int maxMoviments;
            // Returns -1 when any aircraft finds no path; the loop below then draws nothing and
            // the aircraft stay in formacioAnterior.
            maxMoviments = planificador.planificarMoviments(formacioAnterior, formacioActual);
            
            TipusCoordenada coord;
            TipusCoordenada[] formAux = new TipusCoordenada[7];
            
            // Inclusive bound: time steps 0 through maxMoviments are drawn, so a 3-step plan shows
            // 4 frames.
            for (int i = 0; i <= maxMoviments; i++) {
                for (int j = 0; j < 7; j++) {
                    posicioAvio(ect, i, j, out coord);
                    formAux[j] = coord;
                }
                // 750 ms per step, so a 3-step plan takes about 3 seconds to animate.
                System.Threading.Thread.Sleep(750);
                sdlViewer.ShowFormacio(formAux);
            }

            if (maxMoviments != -1) formacioAnterior = formacioActual;

            // Surt del mutex.
            mut.ReleaseMutex();
        }

        /// <summary>
        /// Scans row by row for the cell aircraft avio occupies at time temps; when not found,
        /// coord ends as (maxX, 0) and false is returned.
        /// </summary>
        public bool posicioAvio(TipusDijkstra[,,] ect, int temps, int avio, out TipusCoordenada coord) {
            bool trobat = false;
            int i = 0, j = 0;

            while (!trobat && i < maxX) {
                if (ect[i, j, temps].avio == avio) trobat = true;
                else {
                    j++;
                    if (j == maxY) {
                        i++;
                        j = 0;
                    }
                }
            }

            coord.x = i; coord.y = j;
            return trobat;
        }
        
    }
}
