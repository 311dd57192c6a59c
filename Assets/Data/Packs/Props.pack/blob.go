.=blob: MeshFilter, MeshRenderer(sharedMaterials=blob)
