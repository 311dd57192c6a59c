# Rig: the player's clips (events call BasketPlayer.Event) and bones. The root sits 1.2 below the origin: the
# ball anchor, made at the origin when the player wakes, then rides at hand height once the game places the player.
.=AnimsMU @ 0 -1.2 0: Animation(
	Idle:2:loop,
	Idle02:2:loop,
	IdleCB:1:loop,
	IdlePasamela:2:loop,
	IdleBuscaCBA:2:loop,
	IdleInterface:2:loop,
	IdleRelax:2:loop,
	IdleRelax02:2:loop,
	Trote:1:loop,
	TroteCB:1:loop,
	TroteIzqCB:1:loop,
	TroteLento:1:loop,
	Andar03:1:loop,
	Correr:0.8:loop,
	CorrerCB:0.8:loop,
	CorrerIzqCB:0.8:loop,
	TrasPelota:1:loop,
	Tiro:1:once:Event/hide@0.35:Event/xpecial@0.5,
	TiroFin:0.6:once:Event/hide@0.2,
	SuspensionDobles:1:once,
	TiroMediaVuelta:1.2:once:Event/hide@0.7,
	TiroGanchoIzq:1.2:once:Event/hide@0.7,
	TiroGanchoDer:1.2:once:Event/hide@0.7,
	AntelacionTiroIzq:0.5:once,
	AntelacionTiroDer:0.5:once,
	TiroLibreBotar:1.5:once,
	TiroLibreEspera:1:once,
	TiroLibreTiro:1:once:Event/hide@0.5,
	TiroBajoCesta:1:once:Event/hide@0.6,
	BandejaDer:1.2:once:Event/hide@0.8,
	BandejaIzq:1.2:once:Event/hide@0.8,
	BandejaDerPaso:1.4:once:Event/hide@1,
	BandejaIzqPaso:1.4:once:Event/hide@1,
	MateBasico02:1.4:once:Event/take@0.6:Event/hide@0.7:Event/free@1.1,
	Mate02:1.4:once:Event/take@0.6:Event/hide@0.7:Event/free@1.1,
	Mate03:1.4:once:Event/take@0.6:Event/hide@0.7:Event/free@1.1,
	Pase:0.6:once:Event/hide@0.3,
	Pase1Mano:0.5:once:Event/hide@0.25,
	PaseLargo:0.8:once:Event/hide@0.4,
	Recepcion:0.5:once:Event/show@0.2,
	ReboteSalto:1:once,
	ReboteSaltoCB:1:once:Event/show@0.45,
	SaltoInicialIdle:2:loop,
	SaltoInicialSalto:1:once,
	DefIdle:1:loop,
	DefIdle03CB:1:loop,
	DefIdleBasculante:1:loop,
	DefIdleContacto:1:loop,
	DefIdleContactoIzq:1:loop,
	DefIdleContactoDer:1:loop,
	DefAtrasContacto:1:loop,
	DefIzq:0.8:loop,
	DefDer:0.8:loop,
	DefAtras:0.8:loop,
	DefStrIzq:0.8:loop,
	DefStrDer:0.8:loop,
	DefPasoAtras:0.6:once,
	DefRobo:0.8:once,
	DefTaponManotazo:0.8:once,
	Tapon:1:once,
	DefIdleEspaldasCB:1:loop,
	EntrarEspaldasCB:0.8:once,
	DefEspaldasEmpujaCB:0.8:once,
	DefEspaldasEmpujaDerCB:0.8:once,
	DefEspaldasEmpujaIzqCB:0.8:once,
	FintaEspaldasIzq:0.8:once,
	CambioDerDerCB:0.6:once)
Bip01 @ 0 1 0
Bip01/Bip01 Pelvis/Bip01 Spine @ 0 0.1 0
Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1 @ 0 0.2 0
Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck @ 0 0.35 0
Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head @ 0 0.15 0
Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle @ 0.1 0 0
Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm @ 0.1 -0.05 0
Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Armband_right: MeshFilter, MeshRenderer(sharedMaterials=band)
Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm @ 0 -0.3 0
Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Wristband_right: MeshFilter, MeshRenderer(sharedMaterials=band)
Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand @ 0 -0.25 0
Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand/Bip01 R Finger1 @ 0 -0.08 0
Bip01/Bip01 Pelvis/Bip01 R Thigh @ 0.1 -0.05 0
Bip01/Bip01 Pelvis/Bip01 R Thigh/Bip01 R Calf @ 0 -0.45 0
Bip01/Bip01 Pelvis/Bip01 R Thigh/Bip01 R Calf/Bip01 R Foot @ 0 -0.45 0
Bip01/Bip01 Pelvis/Bip01 R Thigh/Bip01 R Calf/Bip01 R Foot/Bip01 R Toe0 @ 0 -0.05 0.1
Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 L Clavicle @ -0.1 0 0
Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm @ -0.1 -0.05 0
Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm/Armband_left: MeshFilter, MeshRenderer(sharedMaterials=band)
Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm/Bip01 L Forearm @ 0 -0.3 0
Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm/Bip01 L Forearm/Wristband_left: MeshFilter, MeshRenderer(sharedMaterials=band)
Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm/Bip01 L Forearm/Bip01 L Hand @ 0 -0.25 0
Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm/Bip01 L Forearm/Bip01 L Hand/Bip01 L Finger1 @ 0 -0.08 0
Bip01/Bip01 Pelvis/Bip01 L Thigh @ -0.1 -0.05 0
Bip01/Bip01 Pelvis/Bip01 L Thigh/Bip01 L Calf @ 0 -0.45 0
Bip01/Bip01 Pelvis/Bip01 L Thigh/Bip01 L Calf/Bip01 L Foot @ 0 -0.45 0
Bip01/Bip01 Pelvis/Bip01 L Thigh/Bip01 L Calf/Bip01 L Foot/Bip01 L Toe0 @ 0 -0.05 0.1
