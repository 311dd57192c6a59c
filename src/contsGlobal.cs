/*
 * Declares two shared enums, one for coin kinds and one for statistic IDs. Neither sets explicit
 * values, so members number from 0 in declaration order.
 */
using UnityEngine;

#region SHARED

	public enum Coins { Bitoons, Duddies, Exp }	//	bitoones, duddies, exp

	/// <summary>
	/// partidos_jugados is 0 and valoracion_media is 16.
	/// </summary>
	public enum statsID {
		partidos_jugados,
		minutos_jugados,
		puntos_anotados,
		porcentaje_tiros_libres,
		porcentaje_tiros_de_2,
		porcentaje_tiros_de_3,
		rebotes_defensivos,
		rebotes_ofensivos,
		asistencias,
		balones_recuperados,
		balones_perdidos,
		tapones_hechos,
		tapones_recibidos,
		faltas_cometidas,
		faltas_recibidas,
		valoracion_acumulada,
		valoracion_media
	}

#endregion
