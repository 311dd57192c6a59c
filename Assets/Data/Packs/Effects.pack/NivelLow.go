.=NivelLow: ParticleEmitter
