/*
 * Loads six formations from a text file and hands each one out as seven grid coordinates.
 * inicialitzarFormacions must run first. It fills one fixed array per formation, in file order
 * Cunya, Ascua, Fletxa, SuperMirlo, Mirlo, Poker. obtenir_posicions_formacio then returns the
 * stored array for a formation value, and callers share that array.
 */
using System;
using System.IO;

namespace PatrullaAguila
{
    // Per la detecció de les formacions
    public enum TipusFormacio { Cunya, Ascua, Fletxa, SuperMirlo, Mirlo, Poker, Inici, Fi};

    public class Formacio {

        /// <summary>
        /// Seven entries, one per aircraft: entry i is the cell of aircraft i in this formation.
        /// </summary>
        TipusCoordenada[] formacioCunya = new TipusCoordenada[7];
        TipusCoordenada[] formacioAscua = new TipusCoordenada[7];
        TipusCoordenada[] formacioFletxa = new TipusCoordenada[7];
        TipusCoordenada[] formacioSuperMirlo = new TipusCoordenada[7];
        TipusCoordenada[] formacioMirlo = new TipusCoordenada[7];
        TipusCoordenada[] formacioPoker = new TipusCoordenada[7];

        public Formacio() {
        }

        /// <summary>
        /// Returns false and prints the exception message when the file can't be opened, or when a
        /// line is missing or shorter than three characters; arrays filled before the failure keep
        /// their new values.
        /// </summary>
        public bool inicialitzarFormacions(string fitxer) {
        
            bool llegit = false;

            try {
                using (StreamReader sr = new StreamReader(fitxer)) {
                    string linea;
                    linea = sr.ReadLine();          // Carrega la línea del Formacio
                    linea = sr.ReadLine();          // Carrega la prmera línea de la formacio de 7x7
                    // Cunya
                    for(int i = 0; i < 7; i++) {
                        // Each line holds single digits at positions 0 and 2, so "3 4" gives x=3,
                        // y=4; subtracting '0' turns the character into its digit value, and any
                        // other character gives a number outside 0..9 instead of an error.
                        formacioCunya[i].x = linea[0] - '0';
                        formacioCunya[i].y = linea[2] - '0';
                        linea = sr.ReadLine();
                    }
                    // linea already holds the blank separator read by the loop's last pass, so
                    // this read loads the first coordinate line of the next block.
                    linea = sr.ReadLine();          // Línea buida

                    // Ascua
                    for (int i = 0; i < 7; i++) {
                        formacioAscua[i].x = linea[0] - '0';
                        formacioAscua[i].y = linea[2] - '0';
                        linea = sr.ReadLine();
                    }
                    linea = sr.ReadLine();          // Línea buida

                    // Fletxa
                    for (int i = 0; i < 7; i++) {
                        formacioFletxa[i].x = linea[0] - '0';
                        formacioFletxa[i].y = linea[2] - '0';
                        linea = sr.ReadLine();
                    }
                    linea = sr.ReadLine();          // Línea buida

                    // SuperMirlo
                    for (int i = 0; i < 7; i++) {
                        formacioSuperMirlo[i].x = linea[0] - '0';
                        formacioSuperMirlo[i].y = linea[2] - '0';
                        linea = sr.ReadLine();
                    }
                    linea = sr.ReadLine();          // Línea buida

                    // Mirlo
                    for (int i = 0; i < 7; i++) {
                        formacioMirlo[i].x = linea[0] - '0';
                        formacioMirlo[i].y = linea[2] - '0';
                        linea = sr.ReadLine();
                    }
                    linea = sr.ReadLine();          // Línea buida

                    // Poker
                    for (int i = 0; i < 7; i++) {
                        formacioPoker[i].x = linea[0] - '0';
                        formacioPoker[i].y = linea[2] - '0';
                        linea = sr.ReadLine();
                    }
                    linea = sr.ReadLine();          // Línea buida
                }
                // Reached only when all six blocks were parsed without an exception.
                llegit = true;
            }
            catch (Exception e) {
                Console.WriteLine(e.Message);
                llegit = false;
            }

            return llegit;
        }

        /// <summary>
        /// Hands back the stored array itself, not a copy; Inici, Fi and any other value give null.
        /// </summary>
        public TipusCoordenada[] obtenir_posicions_formacio(TipusFormacio formacio) {

            switch (formacio) { 
                case TipusFormacio.Cunya:
                    return formacioCunya;
                case TipusFormacio.Ascua:
                    return formacioAscua;
                case TipusFormacio.Fletxa:
                    return formacioFletxa;
                case TipusFormacio.SuperMirlo:
                    return formacioSuperMirlo;
                case TipusFormacio.Mirlo:
                    return formacioMirlo;
                case TipusFormacio.Poker:
                    return formacioPoker;
                default:
                    return null;
            }
        }
    }
}
