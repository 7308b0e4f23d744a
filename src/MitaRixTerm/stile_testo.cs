namespace MitaRixTerm
{
    //stile del testo di un Ui: codici 0, 1, 2 (e i loro multipli di 3) di ManageRequest
    public enum stile_testo { NORMALE, GRASSETTO, CORSIVO }

    //allineamento 3x3 di testo ed etichetta: il codice 1..9 dell'host meno 1
    public enum allineamento { UPPER_LEFT, UPPER, UPPER_RIGHT, LEFT, CENTER, RIGHT, LOWER_LEFT, LOWER, LOWER_RIGHT }
}
