using System;

namespace PatrullaAguila
{
    public enum Sentit { Up, Down, };
    /// <summary>
    /// Heap entry: a time-expanded cell and its distance in steps.
    /// </summary>
    public struct NodeHeap
    {
        public Posicio pos;
        public int salts;
    }

    /// <summary>
    /// Binary min-heap indexed from 1, with hash mapping each cell to its current slot so
    /// priorities can be changed in place.
    /// </summary>
    public class MinHeap
    {
        private NodeHeap[] taulaHeap;
        private int[,,] hash;
        private int elements;
        private int maxX, maxY, maxTemps;
        private int maxElements;

        public MinHeap(int maxX, int maxY, int maxTemps)
        {
            // Capacity covers every cell of the time-expanded grid, 7*7*20 = 980 for the sizes
            // used, in slots 1..maxElements.
            maxElements = maxX * maxY * maxTemps;
            taulaHeap = new NodeHeap[maxElements + 1];
            hash = new int[maxX, maxY, maxTemps];
            // Slot 0 is never used; elements is one past the last filled slot, so 1 means empty.
            elements = 1;

            this.maxX = maxX;
            this.maxY = maxY;
            this.maxTemps = maxTemps;
        }

        public NodeHeap obtenirMesPetit()
        {
            if (elements == 1) // Si esta buit...
                throw new Exception("El MinHeap esta buit!");

            return taulaHeap[1];
        }

        public void afegir(NodeHeap node)
        {
            int index;   // Index sera la posició on estara el node introduit
            bool pausa = false;

            // Indices run 1..maxElements, so the heap is full when elements reaches maxElements +
            // 1.
            if (elements == maxElements + 1) throw new Exception("El MinHeap esta ple!");
            index = elements;
            elements++;

            // Sift-up: parents larger than the new value move down one level, updating hash for
            // each moved entry.
            while (!pausa && index > 1) { // no esta a la posició del pare i no estas a dalt de tot
                if (node.salts < taulaHeap[index / 2].salts) {    // Si el node a inserir es mes petit que el seu pare...
                    hash[taulaHeap[index / 2].pos.x, taulaHeap[index / 2].pos.y, taulaHeap[index / 2].pos.z] = index;
                    taulaHeap[index] = taulaHeap[index / 2];
                    index /= 2;
                } else { // hem trobat lloc
                    pausa = true;
                }
            }

            hash[node.pos.x, node.pos.y, node.pos.z] = index;
            taulaHeap[index].pos = node.pos;
            taulaHeap[index].salts = node.salts;
        }

        public bool heapBuit()
        {
            bool buit = false;

            if (elements == 1)
                buit = true;

            return buit;
        }

        /// <summary>
        /// Removes the root by sifting the last entry down from slot 1.
        /// </summary>
        public void esborrar()
        {
            if (heapBuit())
                throw new Exception("El Min_Heap esta buit!");

            int index = 1;
            bool pausa = false;

            // Only nodes with children are compared; the last entry itself is excluded because it
            // is the one being placed.
            while (index * 2 < (elements - 1) && !pausa) { //Mentre tinguin fills i no haguem trobat lloc...
                int min = fillMesPetit(index);
                if (taulaHeap[min].salts < taulaHeap[elements - 1].salts) {     // Si el fill mes petit té una prioritat més petita...
                    hash[taulaHeap[min].pos.x, taulaHeap[min].pos.y, taulaHeap[min].pos.z] = index;
                    taulaHeap[index] = taulaHeap[min];
                    index = min;
                } else { // hem trobat lloc
                    pausa = true;
                }
            }

            hash[taulaHeap[elements - 1].pos.x, taulaHeap[elements - 1].pos.y, taulaHeap[elements - 1].pos.z] = index;
            taulaHeap[index] = taulaHeap[elements - 1];
            elements--;
        }

        /// <summary>
        /// Returns the distance stored for a cell; the cell must have been added earlier, or hash
        /// points at slot 0.
        /// </summary>
        public int consultarValor(Posicio pos)
        {
            int posNode;

            if (pos.x < 0 || pos.x > maxX || pos.y < 0 || pos.y > maxY || pos.z < 0 || pos.z > maxTemps)
                throw new Exception("Posicio inexistent en el Heap!");

            posNode = hash[pos.x, pos.y, pos.z];
            return taulaHeap[posNode].salts;
        }

        /// <summary>
        /// Sets a new distance and moves the entry down or up until heap order holds again.
        /// </summary>
        public void canviarValor(Posicio pos, int nouValor)
        {
            int posNode, min = 1;
            bool ordenat;

            if (pos.x < 0 || pos.x > maxX || pos.y < 0 || pos.y > maxY || pos.z < 0 || pos.z > maxTemps)
                throw new Exception("Posicio inexistent en el Heap!");

            posNode = hash[pos.x, pos.y, pos.z];
            taulaHeap[posNode].salts = nouValor;

            if (posNode == 1) {  // Si es troba a dalt de tot...
                ordenat = valorMajorAFills(posNode, nouValor, out min);
                while (!ordenat) ordenat = ordenar(ref posNode, ref min, Sentit.Down, nouValor);
            } else {
                bool caldraMirarFills = false, caldraMirarPare = false;

                // Mirar si la posició del fill si existeix...
                if ((posNode * 2) < elements)
                    if (taulaHeap[posNode * 2].salts <= nouValor || (posNode * 2 + 1 < elements && taulaHeap[posNode * 2 + 1].salts <= nouValor))
                        caldraMirarFills = true;

                // Mirar si el pare és mes gran...
                int nodePare = taulaHeap[posNode / 2].salts;
                if (nodePare > nouValor)
                    caldraMirarPare = true;

                if (caldraMirarFills) {
                    ordenat = valorMajorAFills(posNode, nouValor, out min);
                    while (!ordenat) ordenat = ordenar(ref posNode, ref min, Sentit.Down, nouValor);
                }

                if(caldraMirarPare) {
                    ordenat = true;
                    if (taulaHeap[posNode / 2].salts > nouValor) { //ordenar cap a dalt 
                        ordenat = false;
                        min = posNode / 2;
                    }
                    while (!ordenat) ordenat = ordenar(ref posNode, ref min, Sentit.Up, nouValor);
                }
            }
        }

        /// <summary>
        /// Chooses the child with the smaller distance; a node with one child has it at k*2.
        /// </summary>
        private int fillMesPetit(int k) {
            int minim;

            if ((k * 2 + 1) == elements - 1) {   // Només té un fill
                minim = k * 2;
            } else {                            // Té dos fills
                // Escollir el fill mes petit
                if (taulaHeap[k * 2].salts < taulaHeap[k * 2 + 1].salts) minim = k * 2;
                else minim = k * 2 + 1;
            }

            return minim;
        }

        /// <summary>
        /// A child slot past the last entry counts as no child; min is 0 when no swap is needed.
        /// </summary>
        private bool valorMajorAFills(int index, int nouValor, out int min)
        {
            bool ordenat = true;
            int fill1 = index * 2 < elements ? taulaHeap[index * 2].salts : int.MaxValue;
            int fill2 = index * 2 + 1 < elements ? taulaHeap[index * 2 + 1].salts : int.MaxValue;

            if (fill1 < nouValor || fill2 < nouValor ) {
                ordenat = false;
                if (fill1 < fill2) min = index * 2;
                else min = index * 2 + 1;
            } else min = 0;

            return ordenat;
        }

        /// <summary>
        /// Swaps the entry with slot min, keeps hash in step, then checks whether another step in
        /// the same direction is needed.
        /// </summary>
        private bool ordenar(ref int index, ref int min, Sentit sentit, int nouValor)
        {
            bool ordenat = false;
            NodeHeap auxiliar;

            auxiliar = taulaHeap[index];                                // Intercanvi de la posició...
            taulaHeap[index] = taulaHeap[min];
            taulaHeap[min] = auxiliar;

            Posicio posIndex = taulaHeap[index].pos;                    // Intercanvi de la posició en el Hash
            Posicio posMin = taulaHeap[min].pos;
            hash[posIndex.x, posIndex.y, posIndex.z] = index;
            hash[posMin.x, posMin.y, posMin.z] = min;

            index = min;

            if (sentit == Sentit.Down)
                if (index == elements) ordenat = true;
                else ordenat = valorMajorAFills(index, nouValor, out min);
            else // Up
                if (index == 1) ordenat = true;
                else {
                    ordenat = true;
                    int nodePare = taulaHeap[index / 2].salts;
                    if (nodePare > nouValor) {
                        ordenat = false;
                        min = index / 2;
                    }
                }

            return ordenat;
        }
    }
}
