/*
 * Plans collision-free routes for seven aircraft from one formation to another on a grid expanded
 * in time, with cells ect[x, y, t]. planificarMoviments clears the shared table and then routes
 * aircraft 0 to 6 in order. Each dijkstra run walks the reachable graph, searches it with a
 * MinHeap and writes the route into ect as reserved cells, so later aircraft route around earlier
 * ones. The result is the latest arrival time, or -1 when an aircraft fails.
 */
using System.Collections;

namespace PatrullaAguila {
    public struct TipusCoordenada {
        public int x;
        public int y;
    }

    // Estructura de Dijkstra
    public struct TipusDijkstra {
        /// <summary>
        /// Number of the aircraft reserving this cell at this time step, or -1 when the cell is
        /// free.
        /// </summary>
        public int avio;
        /// <summary>
        /// Each holds the number of the aircraft that last visited or settled the cell, so one
        /// aircraft's marks never match the next aircraft's number and need no clearing between
        /// searches.
        /// </summary>
        public int tractat, pendent;
        /// <summary>
        /// Predecessor on the best route found so far; assignarCamiAect follows it backwards.
        /// </summary>
        public Posicio nodeAnterior;
    };

    public struct Posicio {
        public int x;
        public int y;
        /// <summary>
        /// z is the time step.
        /// </summary>
        public int z;
    }

    public class Planificador {
        private TipusDijkstra[,,] ect;
        int numMovimentsMajor;
        Formacio formacions;
        int maxX, maxY, maxTemps;

        /// <summary>
        /// Keeps the caller's array reference, so routes written here are visible to whoever owns
        /// the array.
        /// </summary>
        public Planificador(int maxX, int maxY, int maxTemps, Formacio formacions_ini, TipusDijkstra[,,] referencia_ect) {
            ect = referencia_ect;
            formacions = formacions_ini;
            this.maxX = maxX;
            this.maxY = maxY;
            this.maxTemps = maxTemps;
        }


        public int planificarMoviments(TipusFormacio anterior, TipusFormacio actual) {
            TipusCoordenada[] formacioAnterior, formacioActual;

            formacioAnterior = formacions.obtenir_posicions_formacio(anterior);
            formacioActual = formacions.obtenir_posicions_formacio(actual);

            inicialitzarECT();

            bool error = false;
            int numAvio = 0;
            numMovimentsMajor = 0;
            // Stops at the first failure; later aircraft stay unrouted and earlier reservations
            // stay in the table.
            while (numAvio < 7 && !error) {
                error = dijkstra(formacioAnterior[numAvio], formacioActual[numAvio], numAvio);
                numAvio++;
            }

            if (error) return -1;

            return numMovimentsMajor;
        }

        public void inicialitzarECT() {
            int i, j, z;
            for (i = 0; i < maxX; i++) {
                for (j = 0; j < maxY; j++) {
                    for (z = 0; z < maxTemps; z++) {
                        ect[i, j, z].avio = -1;
                        ect[i, j, z].tractat = -1;
                        ect[i, j, z].pendent = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Manhattan distance, the fewest time steps a move can take: from (1,2) to (4,0) gives 3 +
        /// 2 = 5.
        /// </summary>
        private int calcularSaltsCamiMinim(TipusCoordenada origen, TipusCoordenada desti) {
            int valor;
            int saltsEixX = 0, saltsEixY = 0;
            int i = origen.x, j = origen.y;

            if (i > desti.x) for (; i > desti.x; i--) saltsEixX = saltsEixX + 1;
            else for (; i < desti.x; i++) saltsEixX = saltsEixX + 1;

            if (j > desti.y) for (; j > desti.y; j--) saltsEixY = saltsEixY + 1;
            else for (; j < desti.y; j++) saltsEixY = saltsEixY + 1;

            valor = saltsEixX + saltsEixY;

            return valor;
        }

        private Posicio assignar_posicio(int x, int y, int z) {
            Posicio pos;
            pos.x = x; pos.y = y; pos.z = z;

            return pos;
        }

        /// <summary>
        /// Adds each neighbouring cell, and the current cell for staying put, one step later,
        /// provided that cell is free at t+1; nothing is added at the last time step. A move is
        /// also refused when the current cell at t+1 and the target cell at t belong to the same
        /// aircraft, because that aircraft is crossing the other way.
        /// </summary>
        private void calcularSuccessors(Posicio posActual, ArrayList successors) {
            int x, y, temps;

            x = posActual.x;
            y = posActual.y;
            temps = posActual.z;

            // ESQUERRA
            if (x > 0 && temps < maxTemps - 1) {
                if (ect[x - 1, y, temps + 1].avio == -1) {
                    if (ect[x, y, temps + 1].avio == -1 || ect[x - 1, y, temps].avio == -1)
                        successors.Add(assignar_posicio(x - 1, y, temps + 1));
                    else
                        if (ect[x - 1, y, temps].avio != ect[x, y, temps + 1].avio)
                        successors.Add(assignar_posicio(x - 1, y, temps + 1));
                }
            }

            // DRETA
            if (x < maxX - 1 && temps < maxTemps - 1) {
                if (ect[x + 1, y, temps + 1].avio == -1) {
                    if (ect[x, y, temps + 1].avio == -1 || ect[x + 1, y, temps].avio == -1)
                        successors.Add(assignar_posicio(x + 1, y, temps + 1));
                    else
                        if (ect[x + 1, y, temps].avio != ect[x, y, temps + 1].avio)
                        successors.Add(assignar_posicio(x + 1, y, temps + 1));
                }
            }

            // ABAIX
            if (y > 0 && temps < maxTemps - 1) {
                if (ect[x, y - 1, temps + 1].avio == -1) {
                    if (ect[x, y, temps + 1].avio == -1 || ect[x, y - 1, temps].avio == -1)
                        successors.Add(assignar_posicio(x, y - 1, temps + 1));
                    else
                        if (ect[x, y - 1, temps].avio != ect[x, y, temps + 1].avio)
                        successors.Add(assignar_posicio(x, y - 1, temps + 1));
                }
            }

            // ADALT
            if (y < maxY - 1 && temps < maxTemps - 1) {
                if (ect[x, y + 1, temps + 1].avio == -1) {
                    if (ect[x, y, temps + 1].avio == -1 || ect[x, y + 1, temps].avio == -1)
                        successors.Add(assignar_posicio(x, y + 1, temps + 1));
                    else
                        if (ect[x, y + 1, temps].avio != ect[x, y, temps + 1].avio)
                        successors.Add(assignar_posicio(x, y + 1, temps + 1));
                }
            }

            // MANTENIMENT
            if (temps < maxTemps - 1) {
                if (ect[x, y, temps + 1].avio == -1) successors.Add(assignar_posicio(x, y, temps + 1));
            }
        }

        /// <summary>
        /// Depth-first walk with an explicit stack that adds every cell reachable from the start to
        /// the heap once. The start gets 0 steps and every other cell gets maxTemps + 1, which no
        /// route reaches because steps equal time. numPendents ends as the number of heap entries.
        /// </summary>
        private void obtenirGrafIPrepararHeap(MinHeap heap, Stack pila, Posicio pos, int numAvio, ref int numPendents)
        {
            pila.Push(pos);
            Posicio coordInicial = pos;

            while (pila.Count > 0) {
                Posicio posActual = (Posicio)pila.Pop();

                // A cell can be pushed more than once before it is popped; this check keeps it
                // from entering the heap twice.
                if (ect[posActual.x, posActual.y, posActual.z].tractat != numAvio) {
                    NodeHeap nou;
                    nou.pos = posActual;

                    if (posActual.x == coordInicial.x && posActual.y == coordInicial.y && posActual.z == coordInicial.z)
                        nou.salts = 0;      // Peu de localitzar el l'avio inicial 
                    else
                        nou.salts = maxTemps + 1;   // Salts a l'inici, es posa una posició impossible

                    heap.afegir(nou);
                    numPendents++;

                    ArrayList successors = new ArrayList();

                    calcularSuccessors(posActual, successors);

                    foreach (Posicio successor in successors) {
                        if (ect[successor.x, successor.y, successor.z].tractat != numAvio) {
                            pila.Push(successor);
                        }
                    }

                    // Marcar com a visitat
                    ect[posActual.x, posActual.y, posActual.z].tractat = numAvio;
                }
            }
        }

        /// <summary>
        /// Dijkstra over the time-expanded graph, where each edge costs one step. It pops the
        /// smallest entry, stops at the first target hit, and relaxes successors not yet settled
        /// for this aircraft. It returns the arrival time, or -1 when the heap empties first.
        /// </summary>
        private int cercarCamiMinim(MinHeap heap, int numPendents, Posicio posFi, int numAvio) {

            while (numPendents > 0) {
                NodeHeap node = heap.obtenirMesPetit();
                Posicio posActual = node.pos;
                int valorHeap = node.salts;

                heap.esborrar();

                // The target counts at its cell at any time no earlier than the distance bound: a
                // direct 5-step route ends at z = 5, and one that waits once ends at z = 6.
                if (posActual.x == posFi.x && posActual.y == posFi.y && posActual.z >= posFi.z) return posActual.z;

                ArrayList successors = new ArrayList();
                calcularSuccessors(posActual, successors);
                foreach (Posicio successor in successors) {
                    if (ect[successor.x, successor.y, successor.z].pendent != numAvio) {
                        int value = heap.consultarValor(successor);
                        // Only a strictly shorter distance replaces the entry and records the
                        // predecessor.
                        if (value > valorHeap + 1) {
                            heap.canviarValor(successor, valorHeap + 1);
                            ect[successor.x, successor.y, successor.z].nodeAnterior = posActual;
                        }
                    }
                }

                ect[posActual.x, posActual.y, posActual.z].pendent = numAvio;
                numPendents--;
            }

            return -1;
        }

        /// <summary>
        /// Marks the route backwards from the target, then keeps the aircraft there until the last
        /// time step so later aircraft avoid it; false when it has no free cell to step aside to.
        /// </summary>
        private bool assignarCamiAect(Posicio inici, Posicio desti, int numAvio) {
            //Guardar el camí al ECT
            Posicio nodeActual = desti;
            // Walks nodeAnterior back from the target and marks every cell on the route with this
            // aircraft; the start cell is marked after the loop.
            while (nodeActual.x != inici.x || nodeActual.y != inici.y || nodeActual.z != inici.z)
            {
                ect[nodeActual.x, nodeActual.y, nodeActual.z].avio = numAvio;
                nodeActual = ect[nodeActual.x, nodeActual.y, nodeActual.z].nodeAnterior;
            }
            ect[nodeActual.x, nodeActual.y, nodeActual.z].avio = numAvio;

            // Retardem en cas de que altra avio faci un camí mes maxim
            int tempsAux;
            // For the remaining time steps the aircraft holds its target cell. If that cell is
            // already reserved at a later step, it reserves the first successor of the target from
            // the step before, and the loop goes on checking later steps.
            for (tempsAux = desti.z + 1; tempsAux < maxTemps; tempsAux++) {
                if (ect[desti.x, desti.y, tempsAux].avio != -1) {
                    ArrayList successors = new ArrayList();
                    desti.z = tempsAux - 1;
                    calcularSuccessors(desti, successors);
                    // No free successor means the aircraft can't make way, and dijkstra reports
                    // failure.
                    if (successors.Count == 0) return false;
                    Posicio successor = (Posicio)successors[0];
                    ect[successor.x, successor.y, successor.z].avio = numAvio;
                } else {
                    ect[desti.x, desti.y, tempsAux].avio = numAvio;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when no route exists or the aircraft can't wait clear at the target,
        /// matching the error flag in planificarMoviments.
        /// </summary>
        private bool dijkstra(TipusCoordenada coordIni, TipusCoordenada coordFi, int numAvio) {
            int numPendents = 0;
            Stack pila = new Stack();
            MinHeap heap;
            Posicio inici, fi;

            int temps = 0;
            // Posició del primer node
            inici.x = coordIni.x;
            inici.y = coordIni.y;
            inici.z = temps;

            // Posició del node final
            fi.x = coordFi.x;
            fi.y = coordFi.y;
            // Earliest possible arrival time, for example (0,0) to (2,3) gives 5.
            fi.z = calcularSaltsCamiMinim(coordIni, coordFi);

            // Each aircraft gets a fresh heap sized for every cell of the grid.
            heap = new MinHeap(maxX, maxY, maxTemps);

            obtenirGrafIPrepararHeap(heap, pila, inici, numAvio, ref numPendents);

            // Cercar camí mes curt
            int tempsfinal = cercarCamiMinim(heap, numPendents, fi, numAvio);

            if (tempsfinal != -1) {
                // The search may arrive later than the bound when the aircraft must wait or
                // detour.
                fi.z = tempsfinal;   // Assegurar que es la posicio que ha trobat
                if (!assignarCamiAect(inici, fi, numAvio)) return true;
                // Keeps the latest arrival across aircraft, so the caller animates until the
                // slowest one lands.
                if (tempsfinal > numMovimentsMajor) numMovimentsMajor = tempsfinal;
                return false;
            } else return true;
        }
    }
}
