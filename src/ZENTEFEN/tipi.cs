namespace ZENTEFEN
{
	/// <summary>
	/// Livello di una cella (cellData): il livello 0 si ordina a parte. I valori arrivano come
	/// interi dall'host.
	/// </summary>
	public enum LivelloTabEnum
	{
	}
}

namespace ZENTEFEN.WIN
{
	/// <summary>
	/// Tipo di grafico di una tabella (GraphInfo): i valori arrivano come interi dall'host.
	/// </summary>
	public enum TipoGrafico
	{
	}

	/// <summary>
	/// Operazione che apre FormGetPeriodo: MAGAZZINO e MASSIVO chiedono il periodo di magazzino.
	/// </summary>
	public enum TipoOperazione
	{
		ALTRO,
		MAGAZZINO,
		MASSIVO
	}

	public enum tipo_periodo
	{
		attivo,
		mag_att,
		nessuno
	}
}
