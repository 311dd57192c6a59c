.=Effect200
talento: MeshFilter, MeshRenderer(sharedMaterials=talento)
talento_doble: MeshFilter, MeshRenderer(sharedMaterials=talento)
