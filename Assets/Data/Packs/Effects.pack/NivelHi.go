.=NivelHi: ParticleEmitter
